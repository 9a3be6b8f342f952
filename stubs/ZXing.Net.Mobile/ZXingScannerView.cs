// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView: the camera view that reads barcodes.
// There is no camera here: a result comes only when something hands the view one through
// RaiseScanResult (what the camera's decoder does on a device).
using System.Linq;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        /// <summary>Raised for each barcode read.</summary>
        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

        /// <summary>Whether the camera runs.</summary>
        public bool IsScanning { get; set; }

        /// <summary>Whether the frames the camera takes are decoded.</summary>
        public bool IsAnalyzing { get; set; }

        /// <summary>
        /// A barcode in front of the camera was decoded: raises OnScanResult while the view scans
        /// and analyses, if the barcode is of one of the options' possible formats.
        /// </summary>
        public void RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing)
            {
                return;
            }
            var formats = Options?.PossibleFormats;
            if (formats != null && formats.Count > 0 && !formats.Any(format => (format & result.BarcodeFormat) == result.BarcodeFormat))
            {
                return;
            }
            OnScanResult?.Invoke(result);
        }
    }
}
