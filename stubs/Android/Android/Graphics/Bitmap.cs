// Stand-in for Mono.Android's Android.Graphics bitmaps: a Bitmap keeps its ARGB pixels in memory;
// BitmapFactory decodes PNG and Compress writes PNG, both through the BigGustave package.
using System;
using System.IO;
using BigGustave;

namespace Android.Graphics
{
    public class Bitmap
    {
        Bitmap(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("width and height must be > 0");
            Width = width;
            Height = height;
            Pixels = new int[width * height];
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>ARGB, row by row.</summary>
        internal int[] Pixels { get; }

        /// <summary>A new bitmap, every pixel transparent.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        /// <summary>The source scaled to the size by taking the nearest pixel (also when filter is asked for).</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var scaled = new Bitmap(dstWidth, dstHeight);
            for (var y = 0; y < dstHeight; y++)
                for (var x = 0; x < dstWidth; x++)
                    scaled.Pixels[y * dstWidth + x] = src.Pixels[y * src.Height / dstHeight * src.Width + x * src.Width / dstWidth];
            return scaled;
        }

        /// <summary>Writes the bitmap to the stream; only PNG is written, whatever the quality.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format != CompressFormat.Png)
                throw new NotSupportedException("This host writes PNG only.");
            var png = PngBuilder.Create(Width, Height, true);
            for (var y = 0; y < Height; y++)
                for (var x = 0; x < Width; x++)
                {
                    var c = Color.FromArgb(Pixels[y * Width + x]);
                    png.SetPixel(new Pixel(c.R, c.G, c.B, c.A, false), x, y);
                }
            png.Save(stream);
            return true;
        }

        public enum Config
        {
            Argb8888
        }

        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp
        }
    }

    public static class BitmapFactory
    {
        /// <summary>The PNG image in the bytes, or null when they hold none.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            Png png;
            try
            {
                png = Png.Open(new MemoryStream(data, offset, length));
            }
            catch (Exception)
            {
                return null;
            }
            var bitmap = Bitmap.CreateBitmap(png.Width, png.Height, Bitmap.Config.Argb8888);
            for (var y = 0; y < png.Height; y++)
                for (var x = 0; x < png.Width; x++)
                {
                    var p = png.GetPixel(x, y);
                    bitmap.Pixels[y * png.Width + x] = new Color(p.R, p.G, p.B, p.A).ToArgb();
                }
            return bitmap;
        }
    }
}
