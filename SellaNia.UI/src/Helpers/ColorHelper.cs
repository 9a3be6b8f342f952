using System;
using ZentaTro.SellaNia.API.Contracts;
using Xamarin.Forms;

namespace SellaNia.UI.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// Reads comma-separated "R:n", "G:n", "B:n", "A:n" parts in any order. Parts that are
        /// missing or unrecognised leave their channel at 0, or at 255 for alpha. A number that
        /// fails to parse sets the channel to 0. A null string throws.
        /// </summary>
        public static Color ParseColor(string rgbaString)
        {
            var rgbaArree = rgbaString.Split(',');
            int r = 0, g = 0, b = 0, a = 255;
            foreach (string value in rgbaArree)
            {
                if (value.Contains("R:"))
                {
                    if (!Int32.TryParse(value.Substring((value.LastIndexOf(":")) + 1), out r))
                    {
                        r = 0;
                    }
                }
                else if (value.Contains("G:"))
                {
                    if (!Int32.TryParse(value.Substring((value.LastIndexOf(":")) + 1), out g))
                    {
                        g = 0;
                    }
                }
                else if (value.Contains("B:"))
                {
                    if (!Int32.TryParse(value.Substring((value.LastIndexOf(":")) + 1), out b))
                    {
                        b = 0;
                    }
                }
                else if (value.Contains("A:"))
                {
                    if (!Int32.TryParse(value.Substring((value.LastIndexOf(":")) + 1), out a))
                    {
                        a = 0;
                    }
                }
            }
            // The values go to FromRgba as integers, so "R:255,G:0,B:0" gives opaque red with the
            // default alpha of 255.
            return Color.FromRgba(r, g, b, a);
        }

        public static Color ParseColor(RGBAColor rgbaColor)
        {
            return Color.FromRgba(rgbaColor.r, rgbaColor.g, rgbaColor.b, rgbaColor.a);
        }

        public static Color ParseColor(int rgbInt)
        {
            // The int is reinterpreted bit for bit, so negative values map to high uint values
            // rather than throwing.
            return Color.FromUint((uint)rgbInt);
        }
    }
}
