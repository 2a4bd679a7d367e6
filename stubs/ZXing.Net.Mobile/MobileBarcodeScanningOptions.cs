// Stands in for ZXing.Net.Mobile's scanning options and camera resolution (ZXing.Mobile).
using System;
using System.Collections.Generic;

namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class MobileBarcodeScanningOptions
    {
        public bool? TryInverted { get; set; }

        public bool? TryHarder { get; set; }

        public bool? AutoRotate { get; set; }

        public int DelayBetweenContinuousScans { get; set; }

        public int DelayBetweenAnalyzingFrames { get; set; }

        public List<BarcodeFormat> PossibleFormats { get; set; }

        /// <summary>
        /// Picks the camera's resolution from those it offers when it starts.
        /// </summary>
        public Func<List<CameraResolution>, CameraResolution> CameraResolutionSelector { get; set; }
    }
}
