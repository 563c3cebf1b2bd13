/*
 * Tests the athlete photo capture through scene commands: Capture logs in, saves athlete Ana,
 * points SCOUT_CAMERA at a picture and captures, and Stored reads the photo back from PlayerPrefs
 * as base64.
 */
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using UnityEngine;
using Xunit;

public class PhotoTests : SceneTest
{
    private static readonly string face = Path.Combine(AppContext.BaseDirectory, "data", "face.jpg");

    /// <summary>Saves an athlete at the start, points the camera at the picture (null: a blank camera) and captures.</summary>
    private string Capture(string camera)
    {
        LoggedIn("click PanelMenuAction.onButtonCadAtletaClicked", "type PanelCadastroAtleta.nomeAtleta Ana",
            "click PanelCadastroAtleta.onButtonGravarAtletaClicked", "click MessageDialog.onButtonOkClicked");
        Environment.SetEnvironmentVariable("SCOUT_CAMERA", camera);
        return Run("click PanelCadastroAtleta.OnButtonCapturaFotoClicked", "click PanelCapturePhoto.OnButtonCapturePhotoClicked", "wait 0.1");
    }

    private static string Stored()
    {
        // An athlete with no stored photo gives an empty string, which the several-faces test
        // relies on.
        return PlayerPrefs.GetString("PHOTO_" + UserInfo.getUserInfo().atletas[0].id);
    }

    [Fact]
    public void OneFaceIsCroppedStoredAndShownOnTheAthleteAfterNext()
    {
        Assert.Contains("<OnButtonNextClicked> Próximo\n", Capture(face));
        using Image photo = Image.Load(Convert.FromBase64String(Stored()));
        // A single face is cropped, so the stored image is smaller than 160x200 both ways.
        Assert.True(photo.Width < 160 && photo.Height < 200, photo.Width + "x" + photo.Height);
        string screen = Run("click PanelCapturePhoto.OnButtonNextClicked");
        Assert.Contains("fotoAtleta: photo " + photo.Width + "x" + photo.Height + "\n", screen);
        Assert.DoesNotContain("OnButtonCapturePhotoClicked", screen);
    }

    [Fact]
    public void SeveralFacesShowTheMessageAndStoreNothing()
    {
        // The process id keeps concurrent test runs from sharing the temporary file.
        string two = Path.Combine(Path.GetTempPath(), "scout-two-faces-" + Environment.ProcessId + ".jpg");
        using (Image<Rgb24> one = Image.Load<Rgb24>(face))
        using (Image<Rgb24> both = new Image<Rgb24>(one.Width * 2, one.Height))
        {
            // Doubling the width and drawing the picture twice puts two faces in one frame.
            both.Mutate(c => c.DrawImage(one, new Point(0, 0), 1f).DrawImage(one, new Point(one.Width, 0), 1f));
            both.SaveAsJpeg(two);
        }
        string screen = Capture(two);
        File.Delete(two);
        Assert.Contains("message: " + LocalizationManager.GetText("MSG_MULTI_FACE") + "\n", screen);
        Assert.Empty(Stored());
    }

    [Fact]
    public void NoFaceStoresTheWholeFrameAndShowsTheMessageAndTheNextCameraPlays()
    {
        // The setting holds two cameras separated by a colon: the first shows no face, and the
        // change-camera click below switches to the second.
        string screen = Capture("no-picture.jpg:" + face);
        Assert.Contains("message: " + LocalizationManager.GetText("MSG_FACE_NOT_FOUND") + "\n", screen);
        using Image photo = Image.Load(Convert.FromBase64String(Stored()));
        // With no face the whole frame is stored, so its size matches the frame the screen
        // reports.
        Assert.Contains("photoFrame: picture " + photo.Width + "x" + photo.Height + "\n", screen);
        Assert.Contains("photoFrame: picture 160x200\n", Run("click PanelCapturePhoto.OnButtonChangeCameraClicked"));
    }
}
