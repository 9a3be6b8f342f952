// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView: the camera view that reads barcodes.
// Its camera sees the picture (a PNG) in the file that $SELLANIA_CAMERA names, decoded with
// ZXing.Net as the real view decodes its frames; with no picture, no barcode is read.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BigGustave;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        /// <summary>Raised off the main thread for each barcode read.</summary>
        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

        /// <summary>Whether the camera runs: while it does, it takes a frame each 150 ms (a second after a read), as the real view's defaults.</summary>
        public bool IsScanning
        {
            get => _isScanning;
            set
            {
                lock (_camera)
                {
                    _isScanning = value;
                    if (!value || _running)
                        return;
                    _running = true;
                }
                Task.Run(Camera);
            }
        }

        /// <summary>Whether the frames the camera takes are decoded.</summary>
        public bool IsAnalyzing { get; set; }

        readonly object _camera = new object();
        volatile bool _isScanning;
        bool _running;

        async Task Camera()
        {
            while (true)
            {
                lock (_camera)
                {
                    if (!_isScanning)
                    {
                        _running = false;
                        return;
                    }
                }
                var result = IsAnalyzing ? Decode(Environment.GetEnvironmentVariable("SELLANIA_CAMERA")) : null;
                if (result != null && IsScanning && IsAnalyzing)
                    OnScanResult?.Invoke(result);
                await Task.Delay(result != null ? 1000 : 150);
            }
        }

        /// <summary>The barcode of one of the options' formats (any, when none is named) in the picture, or null.</summary>
        Result Decode(string picture)
        {
            if (string.IsNullOrEmpty(picture) || !File.Exists(picture))
                return null;
            Png png;
            using (var file = File.OpenRead(picture))
                png = Png.Open(file);
            var rgb = new byte[png.Width * png.Height * 3];
            for (int y = 0, i = 0; y < png.Height; y++)
                for (var x = 0; x < png.Width; x++, i += 3)
                {
                    var p = png.GetPixel(x, y);
                    (rgb[i], rgb[i + 1], rgb[i + 2]) = (p.R, p.G, p.B);
                }
            var reader = new BarcodeReaderGeneric { AutoRotate = Options.AutoRotate ?? false };
            reader.Options.PossibleFormats = Options.PossibleFormats?.Count > 0 ? Options.PossibleFormats.ToList() : null;
            reader.Options.TryHarder = Options.TryHarder ?? false;
            reader.Options.TryInverted = Options.TryInverted;
            return reader.Decode(new RGBLuminanceSource(rgb, png.Width, png.Height, RGBLuminanceSource.BitmapFormat.RGB24));
        }
    }
}
