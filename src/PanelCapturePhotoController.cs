/*
 * Drives the photo step of a registration flow. On enable it activates the camera and sketch guide
 * and locks the Next button. The capture button resumes the shared CameraController and starts a
 * coroutine that grabs the current webcam frame and runs OpenCV Haar face detection on it. For
 * exactly one face, the coroutine crops an enlarged region around it, stores the JPEG on the
 * current AtletaInfo and in PlayerPrefs, and unlocks Next. Next and Back both hide the panel and
 * hand control back through onPhotoCaptured.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using OpenCVForUnity;

public class PanelCapturePhotoController : MonoBehaviour 
{
    public delegate void OnPhotoCaptured();
    public OnPhotoCaptured onPhotoCaptured;

    public Text                 debug;                              // [Texto de Debug]
    public RectTransform        preview;

    public Transform            photoFrame;
    public GameObject           sketch;

    public Button               buttonNext;                         // [Botão que indica o próximo passo no cadastro. Liberado após captura]     
    public Button               buttonBack;                         // [Botão de voltar no cadastro]

    public GameObject           cameraController;                   // [Gameobject que controla a camera neste estágio atual]
    
    private Texture             defaultTexture;                     // [Texture padrão]

    void OnEnable () 
    {
        // Invoked by method name after one second, so renaming showMessageAtencaoCaptura silently
        // stops the call.
        Invoke("showMessageAtencaoCaptura", 1);

        if (cameraController != null)
        {
            cameraController.SetActive(true);
            sketch.SetActive(true);
        }

        this.buttonBack.gameObject.SetActive(true);
        // Next stays locked until a capture finds exactly one face.
        buttonNext.interactable                 = false;
    }

    void OnDisable()
    {
    }

    public void showMessageAtencaoCaptura()
    {
    }
    
    public  void OnButtonCapturePhotoClicked()
    {
        CameraController.Instance.Resume();
        
        StartCoroutine(CapturePhoto());
    }
    
    private IEnumerator CapturePhoto()
    {
        yield return new WaitForEndOfFrame();
        
        // The cast requires photoFrame's mainTexture to be a WebCamTexture. Its pixels are copied
        // into an RGB24 texture and then into an 8-bit four-channel Mat.
        WebCamTexture currentFrameTexture = (WebCamTexture)CameraController.Instance.photoFrame.mainTexture;

        Texture2D textureOriginal = new Texture2D(currentFrameTexture.width, currentFrameTexture.height, TextureFormat.RGB24, false);
        textureOriginal.SetPixels(currentFrameTexture.GetPixels());
        textureOriginal.Apply();
        
        Mat imgMatRotated       = new Mat(textureOriginal.height, textureOriginal.width, CvType.CV_8UC4);
        Mat imgMatOrigem        = new Mat(textureOriginal.height, textureOriginal.width, CvType.CV_8UC4);
        
        Utils.texture2DToMat(textureOriginal, imgMatOrigem);
        
        float angle             = 0;
        Point center            = new Point(imgMatOrigem.cols() * 0.5f, imgMatOrigem.rows() * 0.5f);
        // With angle 0 and scale 1 the affine matrix is the identity, so warpAffine copies the
        // frame unchanged into imgMatRotated, which every later step uses.
        Mat affine_matrix       = Imgproc.getRotationMatrix2D(center, angle, 1.0);
        
        Imgproc.warpAffine(imgMatOrigem, imgMatRotated, affine_matrix, imgMatOrigem.size());
        
        CascadeClassifier cascade = new CascadeClassifier(Utils.getFilePath("haarcascade_frontalface_alt.xml", false));
        if (cascade.empty()) 
        {
            Debug.LogError ("cascade file is not loaded.Please copy from “OpenCVForUnity/StreamingAssets/” to “Assets/StreamingAssets/” folder. ");
        }
        
        Mat grayMat             = new Mat ();
        Imgproc.cvtColor (imgMatRotated, grayMat, Imgproc.COLOR_RGBA2GRAY);
        // Detection runs on a grayscale, histogram-equalized copy, and the colour Mat is kept for
        // output.
        Imgproc.equalizeHist (grayMat, grayMat);
        
        MatOfRect faces = new MatOfRect();
        
        if (cascade != null) 
        {
            cascade.detectMultiScale(grayMat, faces);
        }
        
        OpenCVForUnity.Rect[] listOfFaceRects  = faces.toArray();
                
        AtletaInfo atletaInfo   = PanelCadAtletaCtrl.GetAtletaAtual();   

        if (listOfFaceRects != null && listOfFaceRects.Length == 1)         // Se foi achado apenas um rosto:
        {
            // textureResultado is taken before the face rectangles are drawn, so the crop below
            // has no red outline. The outlined copy only goes to the on-screen preview.
            Texture2D textureResultado = new Texture2D(imgMatRotated.cols(), imgMatRotated.rows(), TextureFormat.RGBA32, false);

            Utils.matToTexture2D(imgMatRotated, textureResultado);

            for (int i = 0; i < listOfFaceRects.Length; i++)
            {
                Debug.Log("detect faces " + listOfFaceRects[i]);
                Imgproc.rectangle (imgMatRotated, new Point(listOfFaceRects [i].x, listOfFaceRects [i].y), new Point(listOfFaceRects [i].x + listOfFaceRects [i].width, listOfFaceRects [i].y + listOfFaceRects [i].height), new Scalar (255, 0, 0, 255), 2);
            }
            
            Texture2D texture       = new Texture2D(imgMatRotated.cols(), imgMatRotated.rows(), TextureFormat.RGBA32, false);
            
            Utils.matToTexture2D(imgMatRotated, texture);
            
            CameraController.Instance.Stop();
            CameraController.Instance.photoFrame.texture = texture;

            // Crop margins are a quarter of the face size. Horizontally the crop gains one quarter
            // on each side; vertically its top moves up a full face height and its height doubles.
            // Example: a face at x=100, y=200, 80×80 gives margins of 20, so crop x=80, width 120,
            // y=120, height 160.
            int criticalTrimWidth           = Mathf.RoundToInt(listOfFaceRects[0].width * .25f);
            int criticalTrimHeight          = Mathf.RoundToInt(listOfFaceRects[0].height * .25f);

            atletaInfo.positionFaceX        = listOfFaceRects[0].x - criticalTrimWidth;
            atletaInfo.widthFace            = listOfFaceRects[0].width + criticalTrimWidth * 2;

            if(atletaInfo.positionFaceX < 0)
                atletaInfo.positionFaceX    = 0;

            // Clamps the crop so it ends within the texture width. A left edge clamped to 0 keeps
            // the enlarged width.
            if(atletaInfo.positionFaceX + atletaInfo.widthFace > textureResultado.width)
                atletaInfo.widthFace        = textureResultado.width - atletaInfo.positionFaceX;

            int holderY                     = listOfFaceRects[0].y - criticalTrimHeight * 4;

            if(holderY < 0)
                holderY                     = 0;

            atletaInfo.positionFaceY        = holderY;

            int holder                      = listOfFaceRects[0].height + criticalTrimHeight * 4;

            // Clips the height so the crop stops one row short of the texture's height, keeping
            // GetPixels within range.
            if(holder + atletaInfo.positionFaceY >= textureOriginal.height)
               holder                       = textureOriginal.height - (atletaInfo.positionFaceY + 1);

            atletaInfo.heightFace           = holder;    

            Color[] cor                     = textureResultado.GetPixels(atletaInfo.positionFaceX, atletaInfo.positionFaceY, atletaInfo.widthFace, atletaInfo.heightFace);

            Texture2D textureFace           = new Texture2D(atletaInfo.widthFace, atletaInfo.heightFace);
            textureFace.SetPixels(cor);
            textureFace.Apply();

            // The same crop is encoded twice: the bytes go to the AtletaInfo, and a Base64 copy is
            // saved under "PHOTO_" plus the AtletaInfo id.
            atletaInfo.setPhotoBytes(textureFace.EncodeToJPG());
            buttonNext.interactable  = true;

            string containerBytes = System.Convert.ToBase64String(textureFace.EncodeToJPG());
            PlayerPrefs.SetString("PHOTO_" + atletaInfo.id, containerBytes);
            PlayerPrefs.Save();
        }
        else if(listOfFaceRects != null && listOfFaceRects.Length > 1)      // Se foi achado mais de um rosto:
        {
            // With several faces nothing is stored and Next is left unchanged.
            MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_MULTI_FACE"), LocalizationManager.GetText("MSG_OK"), null, null);
        }
        else if(listOfFaceRects == null || listOfFaceRects.Length == 0)     // Se não foi achado nenhum rosto:
        {
            Texture2D textureResultado = new Texture2D(imgMatRotated.cols(), imgMatRotated.rows(), TextureFormat.RGBA32, false);
            Utils.matToTexture2D(imgMatRotated, textureResultado);
             
            // With no face the whole uncropped frame is still saved to PlayerPrefs. The AtletaInfo
            // bytes are not set, and Next is not unlocked here.
            string containerBytes = System.Convert.ToBase64String(textureResultado.EncodeToJPG());
            PlayerPrefs.SetString("PHOTO_" + atletaInfo.id, containerBytes);
            PlayerPrefs.Save();
            
            MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_FACE_NOT_FOUND"), LocalizationManager.GetText("MSG_OK"), null, null);
        }
    }
    
    public void OnButtonNextClicked()
    {
        // Does nothing, and leaves the panel visible, when no listener is attached.
        if (onPhotoCaptured != null)
        {   
            this.gameObject.SetActive(false);
            onPhotoCaptured();
        }
    }

    public void OnButtonBackClicked()
    {
        // Back runs the same path as Next: it hides the panel and fires onPhotoCaptured, so the
        // listener cannot tell the two apart.
        if (onPhotoCaptured != null)
        {   
            this.gameObject.SetActive(false);
            onPhotoCaptured();
        }
    }
       
    public void OnButtonChangeCameraClicked()
    {
        CameraController.Instance.OnButtonChangeCameraClicked();
    }
}
