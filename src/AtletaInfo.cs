using System;

[System.Serializable]
public class AtletaInfo
{
    public int id = 0;
    public string name = string.Empty;
    public string dtNascto = string.Empty;
    public double peso = 0;
    public string categoria = string.Empty;
    public int positionFaceX = 0;
    public int positionFaceY = 0;
    public int widthFace = 0;
    public int heightFace = 0;

    // The photo itself is stored apart, under "PHOTO_" + id, so it is not written with the athlete.
    private byte[] photoBytes;

    public AtletaInfo()
    {
    }

    public void setPhotoBytes(byte[] bytes)
    {
        photoBytes = bytes;
    }
}
