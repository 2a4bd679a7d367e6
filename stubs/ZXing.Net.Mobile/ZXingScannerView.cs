// Stands in for ZXing.Net.Mobile.Forms' ZXingScannerView on the phone: the barcode camera. What the
// camera reads comes from the phone's screen (Read), and is reported while scanning and analysing.
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        private bool _isScanning;

        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();

        /// <summary>
        /// The camera runs while true; when it starts, it asks the options for its resolution.
        /// </summary>
        public bool IsScanning
        {
            get => _isScanning;
            set
            {
                if (value && !_isScanning)
                {
                    Options?.CameraResolutionSelector?.Invoke(new List<CameraResolution>
                    {
                        new CameraResolution { Width = 1920, Height = 1080 },
                        new CameraResolution { Width = 1280, Height = 720 },
                        new CameraResolution { Width = 640, Height = 480 },
                    });
                }
                _isScanning = value;
            }
        }

        public bool IsAnalyzing { get; set; } = true;

        /// <summary>
        /// The camera reads a code holding text.
        /// </summary>
        public void Read(string text)
        {
            if (IsScanning && IsAnalyzing)
            {
                OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.QR_CODE));
            }
        }
    }
}
