// Stand-in server: the map icons, breadcrumb icons, cluster markers and patch-map tiles, drawn
// in code and written as PNG by the BigGustave package.
using BigGustave;

namespace SellaNia.Server
{
    public static class Png
    {
        static readonly Dictionary<string, (byte R, byte G, byte B)> Colors = new()
        {
            ["green"] = (46, 160, 67), ["blue"] = (33, 111, 219), ["red"] = (210, 45, 45), ["orange"] = (240, 140, 20),
            ["purple"] = (130, 70, 190), ["gray"] = (128, 128, 128),
            ["moving"] = (46, 160, 67), ["stopped"] = (210, 45, 45), ["idle"] = (240, 140, 20), ["private"] = (128, 128, 128),
            ["speeding"] = (130, 70, 190), ["bigcluster"] = (20, 60, 140)
        };

        /// <summary>3×5 digits for cluster counts, one row of three bits per line.</summary>
        static readonly string[] Digits = { "111101101101111", "010110010010111", "111001111100111", "111001111001111", "101101111001001",
                                            "111100111001111", "111100111101111", "111001001001001", "111101111101111", "111101111001111" };

        /// <summary>
        /// A marker of the given size for an icon name: its colour comes from a word in the name
        /// (e.g. truck_green.png, crumb_idle.png) or else from the name itself; POI icons are
        /// squares, the others discs with a white ring; text (digits) is drawn in the middle.
        /// </summary>
        public static byte[] Icon(string name, int size, string text = null)
        {
            name = (name ?? "").ToLowerInvariant();
            var words = name.Replace(".png", "").Split('_', '/', '-', '.');
            var color = words.Reverse().Select(w => Colors.TryGetValue(w, out var c) ? c : ((byte, byte, byte)?)null).FirstOrDefault(c => c != null)
                        ?? ((byte)(40 + name.Sum(ch => ch * 7) % 160), (byte)(40 + name.Sum(ch => ch * 13) % 160), (byte)(40 + name.Sum(ch => ch * 29) % 160));
            var square = words[0] == "poi";
            var rgba = new byte[size * size * 4];
            double r = size / 2.0 - 0.5, ring = Math.Max(1.5, size / 12.0);
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    double dx = x + 0.5 - size / 2.0, dy = y + 0.5 - size / 2.0;
                    var d = square ? Math.Max(Math.Abs(dx), Math.Abs(dy)) : Math.Sqrt(dx * dx + dy * dy);
                    var cover = Math.Clamp(r - d + 0.5, 0, 1);
                    var white = d > r - ring;
                    Set(rgba, size, x, y, white ? ((byte)255, (byte)255, (byte)255) : color, (byte)(cover * 255));
                }
            var digits = new string((text ?? "").Where(char.IsDigit).ToArray());
            if (digits.Length > 0)
            {
                var width = digits.Length * 4 - 1;
                var scale = Math.Max(1, Math.Min(size * 0.6 / width, size * 0.45 / 5));
                int s = (int)scale, left = (size - width * s) / 2, top = (size - 5 * s) / 2;
                for (int i = 0; i < digits.Length; i++)
                    for (int cell = 0; cell < 15; cell++)
                        if (Digits[digits[i] - '0'][cell] == '1')
                            for (int py = 0; py < s; py++)
                                for (int px = 0; px < s; px++)
                                    Set(rgba, size, left + (i * 4 + cell % 3) * s + px, top + cell / 3 * s + py, (255, 255, 255), 255);
            }
            return Encode(size, rgba);
        }

        /// <summary>A transparent 256 px patch-map tile: its border, and the quarter sections from zoom 14 on.</summary>
        public static byte[] Tile(int zoom)
        {
            const int size = 256;
            var rgba = new byte[size * size * 4];
            var step = zoom >= 14 ? 64 : size;
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                    if (x % step == 0 || y % step == 0 || x == size - 1 || y == size - 1)
                        Set(rgba, size, x, y, (139, 69, 19), 160);
            return Encode(size, rgba);
        }

        static void Set(byte[] rgba, int size, int x, int y, (byte R, byte G, byte B) c, byte alpha)
        {
            if (x < 0 || y < 0 || x >= size || y >= size) return;
            var i = (y * size + x) * 4;
            (rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]) = (c.R, c.G, c.B, alpha);
        }

        /// <summary>RGBA rows; each pixel is handed to BigGustave once.</summary>
        static byte[] Encode(int size, byte[] rgba)
        {
            var png = PngBuilder.Create(size, size, true);
            for (var i = 0; i < size * size; i++)
                png.SetPixel(new Pixel(rgba[i * 4], rgba[i * 4 + 1], rgba[i * 4 + 2], rgba[i * 4 + 3], false), i % size, i / size);
            return png.Save();
        }
    }
}
