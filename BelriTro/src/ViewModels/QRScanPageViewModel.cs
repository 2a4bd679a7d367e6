/*
 * Drives a QR scanning screen. When the page is shown, it checks and requests camera permission;
 * without it, the page shows an error alert and goes back. A scan result arrives as a
 * QRScanResultEvent through the event aggregator. The handler logs the code and goes back, passing
 * the code and a fromScanPage flag so the previous page can tell the value came from this screen.
 * The close command goes back without parameters.
 */
using System;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Models;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// QRコードスキャン画面のViewModel
    /// </summary>
    public class QRScanPageViewModel : ViewModelBase
    {
        /// <summary>
        /// 閉じるボタンコマンド
        /// </summary>
        public AsyncReactiveCommand CloseCommand { get; } = new AsyncReactiveCommand();
        /// <summary>
        /// カメラが使えるか
        /// </summary>
        public ReactiveProperty<bool> CanUseCamera { get; } = new ReactiveProperty<bool>();

        private readonly IEventAggregator _eventAggregator;
        private readonly IPageDialogService _pageDialogService;
        private readonly IMediaAuthService _mediaAuthService;

        /// <summary>
        /// QRScanPageViewModelのコンストラクタ
        /// </summary>
        /// <param name="eventAggregator">Prismが提供するイベントアグリゲーターサービスクラス</param>
        /// <param name="navigationService">Prismが提供するナビゲーションサービスクラス</param>
        /// <param name="pageDialogService">Prismが提供するダイアログサービスクラス</param>
        /// <param name="mediaAuthService">メディア機能の許可処理確認サービスクラス</param>
        public QRScanPageViewModel(
            IEventAggregator eventAggregator,
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMediaAuthService mediaAuthService) :base(navigationService, pageDialogService)
        {
            _mediaAuthService = mediaAuthService;
            
            _eventAggregator = eventAggregator;
            _pageDialogService = pageDialogService;

            //QR読み取り結果で発火するイベントを登録
            _eventAggregator.GetEvent<Events.QRScanResultEvent>().Subscribe(async (code) =>
            {
                // Each published code produces one debug log entry and one back navigation.
                Logger.Log($"QRScanResultEvent:Code={code}", Category.Debug, Priority.None);
                // The previous page receives code with the scanned value and fromScanPage set to
                // true.
                var param = new NavigationParameters()
                {
                    { "code", code },
                    { "fromScanPage", true }
                };
                await navigationService.GoBackAsync(param);
            });

            //閉じるボタンを押下した場合
            CloseCommand.Subscribe(async () =>
            {
                await navigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// ViewのNavigatedToライフサイクルイベントプロパティ
        /// </summary>
        /// <param name="parameters"></param>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            // CanUseCamera holds the default false until the permission check completes.
            CanUseCamera.Value = await _mediaAuthService.CheckAndRequestCameraPermission();

            //カメラが使えない場合は前画面に遷移する
            if (!CanUseCamera.Value)
            {
                await _pageDialogService.DisplayAlertAsync(
                    Helpers.ResourceUtils.GetResx("APP_ErrorTitle3"),
                    Helpers.ResourceUtils.GetResx("APP_ErrorCamera"),
                    Helpers.ResourceUtils.GetResx("COMMON_ButtonClose"));

                // Going back happens only after the alert is dismissed, because the alert is
                // awaited first.
                await NavigationService.GoBackAsync();
            }
        }
    }
}
