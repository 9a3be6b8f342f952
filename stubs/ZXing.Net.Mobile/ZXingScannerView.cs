// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView: the camera view that reads barcodes.
// There is no camera here, so no barcode is ever read.
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        /// <summary>Raised for each barcode read; none is read here.</summary>
        public event ScanResultDelegate OnScanResult { add { } remove { } }

        public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

        /// <summary>Whether the camera runs.</summary>
        public bool IsScanning { get; set; }

        /// <summary>Whether the frames the camera takes are decoded.</summary>
        public bool IsAnalyzing { get; set; }
    }
}
