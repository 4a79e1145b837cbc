// Stand-in for ZXing.Net.Mobile's scanner (not served for net48): scans the image in the stand-in
// device's camera, decoding it with ZXing.Net; no image means the user cancelled (null).
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using ZXing.Common;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }

    public class MobileBarcodeScanner
    {
        public static void Initialize(Android.App.Application app) { }

        public bool UseCustomOverlay { get; set; }
        public string TopText { get; set; }
        public string BottomText { get; set; }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            if (Android.Device.Camera == null) return Task.FromResult<Result>(null);
            var reader = new BarcodeReader { Options = new DecodingOptions { PossibleFormats = options.PossibleFormats, TryHarder = true } };
            using (var image = new Bitmap(Android.Device.Camera)) return Task.FromResult(reader.Decode(image));
        }

        public void AutoFocus() { }
    }
}
