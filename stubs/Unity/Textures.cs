// Stand-in for the Unity engine's assets and camera (UnityEngine): TextAsset, textures (encoded through
// SixLabors.ImageSharp), sprites and WebCamTexture. Pixel rows run top-down everywhere in the stand-in.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text { get { return content; } }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        protected Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        /// <summary>
        /// The format and mipChain arguments are ignored, so the texture holds the same float
        /// colors as the two-argument constructor; Unity stores the pixels in the given format and
        /// adds mipmap levels when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        protected void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[newWidth * newHeight];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Uploads to the graphics card in Unity; the stand-in keeps the pixels in memory only.</summary>
        public void Apply()
        {
        }

        public byte[] EncodeToJPG()
        {
            using (Image<Rgba32> image = new Image<Rgba32>(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixels[y * width + x];
                        image[x, y] = new Rgba32(c.r, c.g, c.b, c.a);
                    }
                image.SaveAsJpeg(stream);
                return stream.ToArray();
            }
        }

        /// <summary>Decodes a PNG or JPG and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (Image<Rgba32> image = Image.Load<Rgba32>(data))
                {
                    Resize(image.Width, image.Height);
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                        {
                            Rgba32 p = image[x, y];
                            pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                        }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped and the sprite keeps only its texture and rect; Unity stores the
        /// pivot on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// The device camera. Its frames come from the picture files that SCOUT_CAMERA names (separated by ':', one
    /// device each); without the setting there is one camera that gives a blank frame.
    /// </summary>
    public class WebCamTexture : Texture2D
    {
        private readonly string deviceName;

        public WebCamTexture(string deviceName) : base(640, 480)
        {
            this.deviceName = deviceName;
        }

        public static WebCamDevice[] devices
        {
            get
            {
                string[] files = (Environment.GetEnvironmentVariable("SCOUT_CAMERA") ?? string.Empty).Split(':', StringSplitOptions.RemoveEmptyEntries);
                if (files.Length == 0)
                    return new WebCamDevice[] { new WebCamDevice { name = "blank" } };
                return Array.ConvertAll(files, f => new WebCamDevice { name = f });
            }
        }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// The picture is read once, so the frame stays the same while playing; Unity's camera
        /// keeps delivering new frames until Stop. With no such file, as with the "blank" device,
        /// the 640×480 frame of default colors remains.
        /// </summary>
        public void Play()
        {
            if (File.Exists(deviceName))
                LoadImage(File.ReadAllBytes(deviceName));
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
