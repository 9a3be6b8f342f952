// Stand-in for Mono.Android's Android.Graphics drawing: a Canvas draws into its bitmap's pixels,
// source over destination. Round rects are filled as plain rects and text as the plain box its
// paint measures for it; typefaces and transfer modes change nothing.
using System;

namespace Android.Graphics
{
    public class Canvas
    {
        readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public void DrawRoundRect(float left, float top, float right, float bottom, float rx, float ry, Paint paint) =>
            Fill((int)left, (int)top, (int)right, (int)bottom, paint.Color);

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            for (var y = 0; y < bitmap.Height; y++)
                for (var x = 0; x < bitmap.Width; x++)
                    Blend(x + (int)left, y + (int)top, Color.FromArgb(bitmap.Pixels[y * bitmap.Width + x]));
        }

        /// <summary>Text starts at x on the baseline y.</summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            var bounds = new Rect();
            paint.GetTextBounds(text, 0, text.Length, bounds);
            Fill((int)x + bounds.Left, (int)y + bounds.Top, (int)x + bounds.Right, (int)y + bounds.Bottom, paint.Color);
        }

        void Fill(int left, int top, int right, int bottom, Color color)
        {
            for (var y = Math.Max(top, 0); y < Math.Min(bottom, _bitmap.Height); y++)
                for (var x = Math.Max(left, 0); x < Math.Min(right, _bitmap.Width); x++)
                    Blend(x, y, color);
        }

        void Blend(int x, int y, Color src)
        {
            if (x < 0 || y < 0 || x >= _bitmap.Width || y >= _bitmap.Height || src.A == 0)
                return;
            var i = y * _bitmap.Width + x;
            var dst = Color.FromArgb(_bitmap.Pixels[i]);
            var a = src.A + dst.A * (255 - src.A) / 255;
            int Mix(byte s, byte d) => a == 0 ? 0 : (s * src.A + d * dst.A * (255 - src.A) / 255) / a;
            _bitmap.Pixels[i] = new Color(Mix(src.R, dst.R), Mix(src.G, dst.G), Mix(src.B, dst.B), a).ToArgb();
        }
    }

    public class Paint
    {
        public Color Color { get; set; }

        /// <summary>In pixels.</summary>
        public float TextSize { get; set; } = 12;

        public Typeface SetTypeface(Typeface typeface) => typeface;

        public Xfermode SetXfermode(Xfermode xfermode) => xfermode;

        /// <summary>
        /// The box the text takes from its start on the baseline: each character a little over
        /// half the text size wide, capitals' height above the baseline.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Left = 0;
            bounds.Right = (int)Math.Round((end - start) * TextSize * 0.55);
            bounds.Top = -(int)Math.Round(TextSize * 0.7);
            bounds.Bottom = 0;
        }
    }

    public class Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width() => Right - Left;
    }

    public class Typeface
    {
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface();
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Xfermode
    {
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode)
        {
        }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcOver = 3
        }
    }
}
