// Stand-in for ZXing.Net.Mobile's ZXing.Mobile.MobileBarcodeScanningOptions: how the camera scanner
// decodes.
using System.Collections.Generic;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        /// <summary>The formats the scanner reads; empty means every format.</summary>
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public bool? AutoRotate { get; set; }

        /// <summary>Spend more time looking for a barcode in each frame.</summary>
        public bool? TryHarder { get; set; }

        /// <summary>Also read light barcodes on a dark background.</summary>
        public bool TryInverted { get; set; }

        /// <summary>Use the device's own barcode reader instead of ZXing.</summary>
        public bool UseNativeScanning { get; set; }

        public bool DisableAutofocus { get; set; }
    }
}
