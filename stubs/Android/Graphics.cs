// Stand-in for Mono.Android's Android.Graphics: colours, paints and bitmaps hold their values; a canvas
// draws nothing (there is no screen), and a bitmap is written out as a blank PNG of its size.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Android.Content;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only hex forms are read: a colour name such as "red", which Android's
            // Color.ParseColor also accepts, makes uint.Parse throw a FormatException here.
            uint v = uint.Parse(colorString.TrimStart('#'), NumberStyles.HexNumber);
            if (colorString.Length == 7)
                v |= 0xFF000000;
            else if (colorString.Length != 9)
                throw new ArgumentException("Unknown color " + colorString);
            return new Color((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, (int)(v >> 24));
        }
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            mgr.Open(path).Dispose();
            return new Typeface();
        }
    }

    public class Paint : Java.Lang.Object
    {
        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style(), Stroke = new Style(), FillAndStroke = new Style();
        }

        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }

        /// <summary>
        /// The style is dropped, so nothing can read it back, unlike Android's Paint, which keeps
        /// it.
        /// </summary>
        public void SetStyle(Style value) { }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }
        public int Height { get; }

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }

        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
    }

    public class Bitmap : Java.Lang.Object
    {
        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
        }

        public enum CompressFormat { Png }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height };

        /// <summary>Writes a transparent PNG of the bitmap's size.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < Height; y++)
                    z.Write(new byte[1 + 4 * Width]);
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, Width);
            BigEndian(header, 4, Height);
            header[8] = 8;
            header[9] = 6;
            Chunk(stream, "IHDR", header);
            Chunk(stream, "IDAT", raw.ToArray());
            Chunk(stream, "IEND", new byte[0]);
            return true;
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream stream, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            stream.Write(b);
        }

        internal static Bitmap FromPng(byte[] png)
        {
            int Read(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            return new Bitmap { Width = Read(16), Height = Read(20) };
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Only the PNG header is read, for the image's own width and height; Android's
        /// DecodeResource also decodes other image formats and by default scales the image to the
        /// screen's density.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id) => Bitmap.FromPng(File.ReadAllBytes(res.FindFile(res.GetResourceEntryName(id))));
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The resource it was made from.</summary>
        public string Name { get; internal set; }

        /// <summary>
        /// The bounds are not kept and Draw paints nothing, unlike Android's Drawable.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { }

        public void Draw(Canvas canvas) { }
    }
}
