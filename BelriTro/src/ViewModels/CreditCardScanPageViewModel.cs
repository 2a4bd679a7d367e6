/*
 * Hosts the card scanner page. On arrival it checks camera permission and leaves the page if
 * permission is refused. The scanned-result command returns a CreditCardModel to the previous page
 * as the "cardModel" navigation parameter.
 */
using Reactive.Bindings;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using BelriTro.Helpers;
using BelriTro.Services;
using BelriTro.Models;

namespace BelriTro.ViewModels
{
    public class CreditCardScanPageViewModel : ViewModelBase
    {
        public AsyncReactiveCommand<object> ScannedCommand { get; } = new AsyncReactiveCommand<object>();
        public ReactiveProperty<bool> CanUseCamera { get; } = new ReactiveProperty<bool>();

        private readonly IPageDialogService _pageDialogService;
        private readonly IMediaAuthService _mediaAuthService;
        /// <summary>
        /// Set on the first scan result and never reset, so later results on this instance are
        /// ignored. This also applies when the first one did not navigate.
        /// </summary>
        private bool _executed;

        public CreditCardScanPageViewModel(IEventAggregator eventAggregator, INavigationService navigationService,
            IPageDialogService pageDialogService, IMediaAuthService mediaAuthService)
            :base(navigationService, pageDialogService)

        {
            _mediaAuthService = mediaAuthService;
            _pageDialogService = pageDialogService;

            ScannedCommand.Subscribe(async eventArgs =>
            {
                Logger.Log($"CreditCardScanPageViewModel:" + $"args={ eventArgs }");
                if(_executed)
                {
                    return;
                }
                _executed = true;
                var navigationParams = new NavigationParameters();
                // Any other argument type still goes back, just without a card parameter.
                if(eventArgs is CreditCardModel)
                {
                    navigationParams.Add("cardModel", eventArgs);
                }
                // Goes back only while this page is topmost, which avoids popping some other page.
                if(CanNavigate())
                {
                    await navigationService.GoBackAsync(navigationParams);
                }

            });
        }

        /// <summary>
        /// 現在のViewから遷移することができるかを判定する
        /// </summary>
        /// <returns>判定結果</returns>
        public bool CanNavigate()
        {
            // Compares the page name mapped from this view model type with the name of the last
            // page on the navigation stack.
            return INavigationUtils.GetPageNameFromViewModelType(GetType()) == INavigationUtils.GetLastPageName();
        }

        /// <summary>
        /// 画面遷移後に呼ばる
        /// </summary>
        /// <param name="parameters">遷移元から受け取ったパラメータ</param>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The permission result is kept in CanUseCamera for binding. On refusal an alert is
            // shown and the page is left.
            CanUseCamera.Value = await _mediaAuthService.CheckAndRequestCameraPermission();
            if(!CanUseCamera.Value)
            {
                await _pageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(KeyResx.APP_ErrorTitle3),
                    ResourceUtils.GetResx(KeyResx.APP_ErrorCamera),
                    ResourceUtils.GetResx(KeyResx.COMMON_ButtonClose));
                await NavigationService.GoBackAsync();
            }
        }
    }
}
