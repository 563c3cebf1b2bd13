// Stand-in for OpenCVForUnity (Mat, Imgproc, CascadeClassifier, Utils, ...), handing on to OpenCvSharp.
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Cv = OpenCvSharp;

namespace OpenCVForUnity
{
    public static class CvType
    {
        public const int CV_8UC4 = 24;
    }

    public class Size
    {
        public double width;
        public double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Point
    {
        public double x;
        public double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class Scalar
    {
        public double[] val;

        public Scalar(double v0, double v1, double v2, double v3)
        {
            val = new double[] { v0, v1, v2, v3 };
        }
    }

    public class Rect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public Rect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            // OpenCVForUnity's Rect, like OpenCV's Java one, prints {x, y, widthxheight} instead.
            return "Rect(x=" + x + ", y=" + y + ", width=" + width + ", height=" + height + ")";
        }
    }

    public class Mat
    {
        internal Cv.Mat nativo;

        public Mat()
        {
            nativo = new Cv.Mat();
        }

        public Mat(int rows, int cols, int type)
        {
            nativo = new Cv.Mat(rows, cols, type);
        }

        internal Mat(Cv.Mat nativo)
        {
            this.nativo = nativo;
        }

        public int rows() { return nativo.Rows; }

        public int cols() { return nativo.Cols; }

        public Size size() { return new Size(nativo.Cols, nativo.Rows); }
    }

    /// <summary>The rectangles that detectMultiScale found.</summary>
    public class MatOfRect
    {
        /// <summary>
        /// In OpenCVForUnity MatOfRect is itself a Mat; here it only holds an array of rectangles.
        /// </summary>
        internal Rect[] rects = new Rect[0];

        public Rect[] toArray()
        {
            return (Rect[])rects.Clone();
        }
    }

    public static class Imgproc
    {
        public const int COLOR_RGBA2GRAY = 11;

        public static Mat getRotationMatrix2D(Point center, double angle, double scale)
        {
            return new Mat(Cv.Cv2.GetRotationMatrix2D(new Cv.Point2f((float)center.x, (float)center.y), angle, scale));
        }

        public static void warpAffine(Mat src, Mat dst, Mat M, Size dsize)
        {
            Cv.Cv2.WarpAffine(src.nativo, dst.nativo, M.nativo, new Cv.Size(dsize.width, dsize.height));
        }

        public static void cvtColor(Mat src, Mat dst, int code)
        {
            Cv.Cv2.CvtColor(src.nativo, dst.nativo, (Cv.ColorConversionCodes)code);
        }

        public static void equalizeHist(Mat src, Mat dst)
        {
            Cv.Cv2.EqualizeHist(src.nativo, dst.nativo);
        }

        public static void rectangle(Mat img, Point pt1, Point pt2, Scalar color, int thickness)
        {
            Cv.Cv2.Rectangle(img.nativo, new Cv.Point(pt1.x, pt1.y), new Cv.Point(pt2.x, pt2.y),
                new Cv.Scalar(color.val[0], color.val[1], color.val[2], color.val[3]), thickness);
        }
    }

    public class CascadeClassifier
    {
        private readonly Cv.CascadeClassifier nativo;

        /// <summary>A file that does not load leaves the classifier empty, as in OpenCV.</summary>
        public CascadeClassifier(string filename)
        {
            nativo = File.Exists(filename) ? new Cv.CascadeClassifier(filename) : new Cv.CascadeClassifier();
        }

        public bool empty() { return nativo.Empty(); }

        public void detectMultiScale(Mat image, MatOfRect objects)
        {
            objects.rects = Array.ConvertAll(nativo.DetectMultiScale(image.nativo),
                r => new Rect(r.X, r.Y, r.Width, r.Height));
        }
    }

    /// <summary>Texture2D <-> Mat (RGBA, 8 bits). The Unity stand-in keeps its rows top-down, as Mat does.</summary>
    public static class Utils
    {
        public static void texture2DToMat(Texture2D texture, Mat mat)
        {
            Color[] cores = texture.GetPixels();
            byte[] bytes = new byte[cores.Length * 4];
            for (int i = 0; i < cores.Length; i++)
            {
                bytes[i * 4] = ParaByte(cores[i].r);
                bytes[i * 4 + 1] = ParaByte(cores[i].g);
                bytes[i * 4 + 2] = ParaByte(cores[i].b);
                bytes[i * 4 + 3] = ParaByte(cores[i].a);
            }
            mat.nativo.Create(texture.height, texture.width, (Cv.MatType)CvType.CV_8UC4);
            Marshal.Copy(bytes, 0, mat.nativo.Data, bytes.Length);
        }

        public static void matToTexture2D(Mat mat, Texture2D texture)
        {
            byte[] bytes = new byte[mat.rows() * mat.cols() * 4];
            Marshal.Copy(mat.nativo.Data, bytes, 0, bytes.Length);
            Color[] cores = new Color[bytes.Length / 4];
            for (int i = 0; i < cores.Length; i++)
                cores[i] = new Color(bytes[i * 4] / 255f, bytes[i * 4 + 1] / 255f, bytes[i * 4 + 2] / 255f, bytes[i * 4 + 3] / 255f);
            texture.SetPixels(cores);
        }

        /// <summary>The full path of a file in the folder SCOUT_CASCADES names (else Debian's opencv-data folder); empty when missing.</summary>
        public static string getFilePath(string filename, bool refresh)
        {
            // The refresh argument is ignored; OpenCVForUnity looks the file up under
            // StreamingAssets instead of a folder from the environment.
            string pasta = Environment.GetEnvironmentVariable("SCOUT_CASCADES");
            if (string.IsNullOrEmpty(pasta))
                pasta = "/usr/share/opencv4/haarcascades/";
            string caminho = Path.Combine(pasta, filename);
            return File.Exists(caminho) ? caminho : string.Empty;
        }

        private static byte ParaByte(float valor)
        {
            return (byte)Math.Clamp((int)Math.Round(valor * 255f), 0, 255);
        }
    }
}
