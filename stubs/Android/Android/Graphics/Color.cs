// Stand-in for Mono.Android's Android.Graphics.Color: an ARGB colour, an int where Android wants one.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Black => new Color(0, 0, 0, 255);

        public static Color White => new Color(255, 255, 255, 255);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue, 255);

        /// <summary>Reads #RRGGBB or #AARRGGBB; anything else throws, as on Android.</summary>
        public static Color ParseColor(string colorString)
        {
            // Colour names such as "red" throw here, unlike Android's parseColor, which also
            // accepts a set of named colours besides the # forms.
            if (colorString == null || colorString.Length is not (7 or 9) || colorString[0] != '#'
                || !uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
                throw new ArgumentException("Unknown color: " + colorString);
            if (colorString.Length == 7)
                argb |= 0xFF000000;
            return FromArgb((int)argb);
        }

        internal static Color FromArgb(int argb) => new Color((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static implicit operator int(Color color) => color.ToArgb();
    }
}
