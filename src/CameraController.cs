/*
 * Streams a device camera into photoFrame: enabling starts or resumes a WebCamTexture and
 * disabling stops it. The change-camera button moves to the next device, wrapping around, and
 * builds a new texture for it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the device camera into photoFrame while enabled.
/// </summary>
public class CameraController : MonoBehaviour {

    public static CameraController Instance;

    public RawImage photoFrame;

    private WebCamTexture webCamTexture;
    private int indiceCamera = 0;

    void Awake() {
        Instance = this;
    }

    void OnEnable() {
        Resume();
    }

    void OnDisable() {
        Stop();
    }

    public void Resume() {
        if (webCamTexture == null) {
            webCamTexture = new WebCamTexture(WebCamTexture.devices[indiceCamera].name);
        }
        photoFrame.texture = webCamTexture;
        webCamTexture.Play();
    }

    public void Stop() {
        if (webCamTexture != null) {
            webCamTexture.Stop();
        }
    }

    public void OnButtonChangeCameraClicked() {
        Stop();
        // With two devices, index 1 wraps to 0, and clearing the old texture makes Resume build
        // one for the new device.
        indiceCamera = (indiceCamera + 1) % WebCamTexture.devices.Length;
        webCamTexture = null;
        Resume();
    }
}
