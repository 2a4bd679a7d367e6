/*
 * Shows a full-screen camera barcode scanner with a dimmed mask, a clear scan window and lime
 * corner guides, and sends the first decoded text through Prism's event aggregator as a
 * QRScanResultEvent. InitCamera builds the ZXing view and its options and calls BuildGrid for the
 * overlay; the page lifecycle methods then pause and resume the camera, doing nothing until
 * InitCamera has set _zxing. The camera resolution is chosen once by SelectNearestResolution,
 * which matches each resolution's aspect ratio to the screen's, and the result is cached for later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism;
using Prism.Events;
using BelriTro.DependencyServices;
using BelriTro.Events;
using BelriTro.Views.Controls;
using Xamarin.Forms;
using ZXing.Mobile;

namespace BelriTro.Views
{
    /// <summary>
    /// コードをスキャンし、結果を返却する
    /// </summary>
    public partial class QRScanPage : NoStatusBarView, ICameraPermissionExecutor
    {
        #region 定数
        /// <summary>
        /// Total width taken from the screen width, split evenly, so the scan window is inset 25
        /// units on each side.
        /// </summary>
        static readonly int _MARGIN_MASK_HORIZONTAL_SIDE = 50;

        /// <summary>
        /// Together with _Y_Offset this sets how much shorter the scan window is than the usable
        /// screen height.
        /// </summary>
        static readonly int _MARGIN_MASK_VERTICAL_SIDE = 100;

        /// <summary>
        /// Pushes the scan window down and also shortens it. With a usable height of 800 the window
        /// is 620 tall and starts at 170 (90 + 80).
        /// </summary>
        static readonly int _Y_Offset = 80;

        /// <summary>
        /// Extra height added to the iOS cutout height before the usable screen height is computed
        /// in BuildGrid.
        /// </summary>
        static readonly int _iOS_Y_Offset = 20;

        /// <summary>
        /// Each corner guide is an L shape whose arms are this long and _GUIDE_THICKNESS wide,
        /// drawn just outside the scan window.
        /// </summary>
        static readonly int _GUIDE_LONG_SIZE = 50;

        static readonly int _GUIDE_THICKNESS = 4;
        #endregion 定数

        readonly IAssemblyService _assemblyService;

        ZXing.Net.Mobile.Forms.ZXingScannerView _zxing;

        AbsoluteLayout _overlay;

        Color _barColor = Color.Lime;

        Color _backgroundColor = Color.FromHex("#80323232");

        /// <summary>
        /// Filled on the first call of the resolution selector and reused afterwards, so a later
        /// InitCamera keeps the same resolution.
        /// </summary>
        CameraResolution _cameraResolution;

        public QRScanPage()
        {
            InitializeComponent();
            // BuildGrid uses this service to read the navigation bar and cutout heights.
            _assemblyService = PrismApplicationBase.Current.Container.Resolve(typeof(IAssemblyService)) as IAssemblyService;
        }

        /// <summary>
        /// Replaces any scanner view and overlay left by an earlier call, then starts the camera
        /// preview.
        /// </summary>
        public void InitCamera()
        {
            _zxing = new ZXing.Net.Mobile.Forms.ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            _zxing.OnScanResult += (result) =>
            {
                // Both the check and the clearing of IsAnalyzing run on the main thread, so two
                // results cannot both pass the test.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Analysis is stopped before publishing so that only the first hit is sent,
                    // even while frames keep arriving; hits queued before that are dropped.
                    if (!_zxing.IsAnalyzing)
                    {
                        return;
                    }
                    _zxing.IsAnalyzing = false;
                    //画面移動前にスキャン結果を画面に返却
                    (PrismApplicationBase.Current.Container.Resolve(typeof(IEventAggregator)) as IEventAggregator).GetEvent<QRScanResultEvent>().Publish(result.Text);
                });
            };

            // Tries inverted and harder decoding, and accepts only the six listed formats.
            _zxing.Options = new MobileBarcodeScanningOptions
            {
                TryInverted = true,
                TryHarder = true,
                AutoRotate = true,
                DelayBetweenContinuousScans = 5,
                DelayBetweenAnalyzingFrames = 5,
                PossibleFormats = new List<ZXing.BarcodeFormat>()
                {
                    ZXing.BarcodeFormat.QR_CODE,
                    ZXing.BarcodeFormat.CODE_39,
                    ZXing.BarcodeFormat.CODE_128,
                    ZXing.BarcodeFormat.CODABAR,
                    ZXing.BarcodeFormat.ITF,
                    ZXing.BarcodeFormat.UPC_A
                },
                CameraResolutionSelector = (availableResolutions) => {
                    if (_cameraResolution == null)
                    {
                        _cameraResolution = SelectNearestResolution(availableResolutions);
                    }
                    return _cameraResolution;
                }
            };

            // The overlay of an earlier call is removed, as the scanner view is cleared below,
            // so calling InitCamera again swaps both instead of stacking a second one.
            if (_overlay != null)
            {
                gridQR.Children.Remove(_overlay);
            }
            // The mask size is read from the screen size each time, so a new call picks up the
            // current values.
            _overlay = BuildGrid();

            // Clearing the container drops the previous scanner view before the new one is added.
            gridZXing.Children.Clear();
            gridZXing.Children.Add(_zxing);
            gridQR.Children.Add(_overlay);
            _zxing.IsScanning = true;
        }

        /// <summary>
        /// Turns analysis back on, so a page that stopped after a hit can publish a new result when
        /// it appears again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_zxing != null)
            {
                _zxing.IsScanning = true;
                _zxing.IsAnalyzing = true;
            }
        }

        /// <summary>
        /// Stops only the camera preview; OnAppearing turns scanning and analysis back on.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (_zxing != null)
            {
                _zxing.IsScanning = false;
            }
            base.OnDisappearing();
        }

        /// <summary>
        /// 画面縦横比に近い解像度を返却する
        /// </summary>
        /// <param name="availableResolutions"></param>
        /// <returns></returns>
        public static CameraResolution SelectNearestResolution(List<CameraResolution> availableResolutions)
        {
            // Each ratio is long side over short side, so 1280x720 and 720x1280 both give about
            // 1.778. An empty list makes the Min call below throw InvalidOperationException.
            var ratioList = new List<double>();
            foreach(var item in availableResolutions)
            {
                var min = new[] { item.Width, item.Height }.Min();
                var max = new[] { item.Width, item.Height }.Max();
                ratioList.Add((double)max / (double)min);
            }

            // Screen height over width is the target. A 400x800 screen gives 2.0.
            double ctrlAspectRatio = (double)App.ScreenHeight / App.ScreenWidth;

            var opt = ratioList.Min(c => Math.Abs(c - ctrlAspectRatio));
            // When two ratios are equally close, the first one in list order wins.
            var aspectRatio = ratioList.First(c => Math.Abs(c - ctrlAspectRatio) == opt);

            var resolutionWidth = 0;
            CameraResolution resolution = null;
            // Among the resolutions with exactly that ratio, the width grows through the list. The
            // first one at least as wide as the screen height is taken. Example, target 2.0 with
            // [1280x720, 1920x1080, 640x480]: 1.778 is closest, and 1280 is at least 800, so
            // 1280x720 is returned.
            for (var i = 0; i < ratioList.Count; i++)
            {
                if (aspectRatio == ratioList[i])
                {
                    // The test uses Width alone, not the longer side.
                    if (resolutionWidth < availableResolutions[i].Width)
                    {
                        resolutionWidth = availableResolutions[i].Width;
                        resolution = availableResolutions[i];

                        if (App.ScreenHeight <= resolutionWidth)
                        {
                            break;
                        }
                    }
                }
            }
            return resolution;
        }

        BoxView CreateDefaultBoxView(Color bgColor)
        {
            BoxView view = new BoxView();
            view.HorizontalOptions = LayoutOptions.Fill;
            view.VerticalOptions = LayoutOptions.Fill;
            view.BackgroundColor = bgColor;
            return view;
        }

        /// <summary>
        /// Guide bars use absolute bounds in layout units, unlike the mask, which scales to the
        /// whole layout.
        /// </summary>
        BoxView CreateGuideBarBoxView(Rectangle rect)
        {
            BoxView view = CreateDefaultBoxView(_barColor);
            AbsoluteLayout.SetLayoutBounds(view, rect);
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.None);
            return view;
        }

        /// <summary>
        /// Builds an AbsoluteLayout holding a 3x3 mask grid and eight guide bars. The mask's centre
        /// cell is transparent and shows the camera through the scan window.
        /// </summary>
        AbsoluteLayout BuildGrid()
        {
            AbsoluteLayout layout = new AbsoluteLayout();

            BoxView view = CreateDefaultBoxView(Color.Transparent);

            // Android subtracts the navigation bar height, iOS the cutout height plus
            // _iOS_Y_Offset, and any other platform subtracts nothing.
            int cutoutBarAndNavi = 0;
            if (Device.RuntimePlatform == Device.Android)
            {
                cutoutBarAndNavi = _assemblyService.GetNavigationBarHeight();
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                //iPhoneX's Cutout but no navigation bar
                cutoutBarAndNavi = _assemblyService.GetCutoutBarHeight() + _iOS_Y_Offset;
            }

            int screenH = (int)(App.ScreenHeight - cutoutBarAndNavi);
            int screenW = (int)App.ScreenWidth;

            int overlayW = screenW - _MARGIN_MASK_HORIZONTAL_SIDE;
            int overlayH = screenH - _MARGIN_MASK_VERTICAL_SIDE - _Y_Offset;

            // Left inset and top offset of the scan window. A screen 400 wide gives 25, and a
            // usable height of 800 gives 90 + 80 = 170.
            double overlayW_by2 = Math.Round((screenW - overlayW) / 2.0);
            double overlayH_by2 = Math.Round((screenH - overlayH) / 2.0) + _Y_Offset;

            double overlayRight = (overlayW_by2 + overlayW);
            double overlayBottom = (overlayH_by2 + overlayH);

            Grid gridOuterMask = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The middle row and column match the scan window. The first row and column are the
            // top and left margins.
            gridOuterMask.RowDefinitions.Add(new RowDefinition { Height = new GridLength(overlayH_by2, GridUnitType.Absolute) });
            gridOuterMask.RowDefinitions.Add(new RowDefinition { Height = new GridLength(overlayH, GridUnitType.Absolute) });
            gridOuterMask.RowDefinitions.Add(new RowDefinition { Height = new GridLength(screenH - overlayH_by2, GridUnitType.Absolute) });
            gridOuterMask.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(overlayW_by2, GridUnitType.Absolute) });
            gridOuterMask.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(overlayW, GridUnitType.Absolute) });
            gridOuterMask.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(screenW - overlayW_by2, GridUnitType.Absolute) });

            // Children.Add takes column then row, so the eight dimmed boxes fill every cell except
            // column 1, row 1.
            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 0, 0);
            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 0, 1);
            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 0, 2);

            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 1, 0);
            gridOuterMask.Children.Add(view, 1, 1);
            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 1, 2);

            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 2, 0);
            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 2, 1);
            gridOuterMask.Children.Add(CreateDefaultBoxView(_backgroundColor), 2, 2);

            gridOuterMask.HorizontalOptions = LayoutOptions.FillAndExpand;
            gridOuterMask.VerticalOptions = LayoutOptions.FillAndExpand;

            // Proportional bounds (0,0,1,1) with all flags set let the mask grid fill the whole
            // overlay.
            AbsoluteLayout.SetLayoutBounds(gridOuterMask, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(gridOuterMask, AbsoluteLayoutFlags.All);
            layout.Children.Add(gridOuterMask);

            // The vertical arm is shortened by the thickness because the horizontal arm already
            // covers the corner square.
            var guideDeltaY = _GUIDE_LONG_SIZE - _GUIDE_THICKNESS;
            // Shifting by the thickness puts the guides just outside the window edges. With a left
            // inset of 25, the top-left vertical arm spans x 21 to 25 and y 170 to 216.
            var overlayW_by2_Delta = overlayW_by2 - _GUIDE_THICKNESS;
            var overlayH_by2_Delta = overlayH_by2 - _GUIDE_THICKNESS;
            var overlayRight_Delta = overlayRight + _GUIDE_THICKNESS;
            var overlayBottom_Delta = overlayBottom + _GUIDE_THICKNESS;

            BoxView top_left_vertical = CreateGuideBarBoxView(new Rectangle(overlayW_by2_Delta, overlayH_by2, _GUIDE_THICKNESS, guideDeltaY));
            BoxView top_left_horizontal = CreateGuideBarBoxView(new Rectangle(overlayW_by2_Delta, overlayH_by2_Delta, _GUIDE_LONG_SIZE, _GUIDE_THICKNESS));
            BoxView top_right_vertical = CreateGuideBarBoxView(new Rectangle(overlayRight, overlayH_by2, _GUIDE_THICKNESS, guideDeltaY));
            // Right-side horizontal arms start a full arm length left of the outer edge, so they
            // end flush with the vertical arm outside the right edge.
            BoxView top_right_horizontal = CreateGuideBarBoxView(new Rectangle(overlayRight_Delta - _GUIDE_LONG_SIZE, overlayH_by2_Delta, _GUIDE_LONG_SIZE, _GUIDE_THICKNESS));
            BoxView bottom_left_vertical = CreateGuideBarBoxView(new Rectangle(overlayW_by2_Delta, overlayBottom_Delta - _GUIDE_LONG_SIZE, _GUIDE_THICKNESS, guideDeltaY));
            BoxView bottom_left_horizontal = CreateGuideBarBoxView(new Rectangle(overlayW_by2_Delta, overlayBottom, _GUIDE_LONG_SIZE, _GUIDE_THICKNESS));
            BoxView bottom_right_horizontal = CreateGuideBarBoxView(new Rectangle(overlayRight_Delta - _GUIDE_LONG_SIZE, overlayBottom, _GUIDE_LONG_SIZE, _GUIDE_THICKNESS));
            BoxView bottom_right_vertical = CreateGuideBarBoxView(new Rectangle(overlayRight, overlayBottom_Delta - _GUIDE_LONG_SIZE, _GUIDE_THICKNESS, guideDeltaY));

            layout.Children.Add(top_left_vertical);
            layout.Children.Add(top_left_horizontal);
            layout.Children.Add(top_right_vertical);
            layout.Children.Add(top_right_horizontal);
            layout.Children.Add(bottom_left_vertical);
            layout.Children.Add(bottom_left_horizontal);
            layout.Children.Add(bottom_right_horizontal);
            layout.Children.Add(bottom_right_vertical);

            return layout;
        }
    }
}
