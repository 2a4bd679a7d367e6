/*
 * Drives the top page. On each InitializeAsyncEvent it shows a busy popup and repeats the app
 * version check until the check passes, then tries to log in again with the stored authorization.
 * A successful auto-login goes straight to home. Otherwise Loaded turns true, which enables the
 * five commands for login, registration, guest use, the usage guide and the menu. AutoLogin
 * refreshes a rejected token once, then registers or removes the device push token to match the
 * login outcome.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using BelriTro.Events;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTro.Views;
using Prism.Events;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace BelriTro.ViewModels
{
    public class TopPageViewModel : ApiViewModelBase
    {
        private readonly IAccountService _accountService;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Starts false and becomes true only when start-up ends without auto-login. Every command
        /// is built with ToAsyncReactiveCommand on this property, so it is also their shared
        /// can-execute flag: while one command runs, all five are disabled, and they are re-enabled
        /// together.
        /// </summary>
        public ReactivePropertySlim<bool> Loaded { get; } = new ReactivePropertySlim<bool>(false);

        public TopPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService,
            IPushNotificationService pushNotificationService,
            IEventAggregator eventAggregator
        ) : base(navigationService, pageDialogService, apiService)
        {
            _accountService = accountService;
            _pushNotificationService = pushNotificationService;

            _eventAggregator = eventAggregator;
            // Init runs on each publish of InitializeAsyncEvent rather than from the constructor,
            // and Destroy removes this subscription.
            _eventAggregator
                .GetEvent<InitializeAsyncEvent>()
                .Subscribe(Init);


            // ログインボタンを押した時のイベント
            LoginCommand = Loaded.ToAsyncReactiveCommand();
            LoginCommand.Subscribe(async () => await NavigationService.NavigateAsync<LoginPageViewModel>());

            // アカウント未登録者の方はこちらボタンを押した時のイベント
            AccountRegistrationCommand = Loaded.ToAsyncReactiveCommand();
            AccountRegistrationCommand.Subscribe(async () => await NavigationService.NavigateAsync<AccountRegistrationPageViewModel>());

            // 未登録者で利用する
            WithoutLoginCommand = Loaded.ToAsyncReactiveCommand();
            WithoutLoginCommand.Subscribe(async () =>
            {
                // RequestAsync returns an object, and only a boolean true leads home. A false,
                // null or other result leaves the user on this page.
                var result = await RequestAsync(async () => await accountService.IssueTemporaryToken());

                if (result is bool issued && issued)
                {
                    await NavigationService.NavigateAsync<HomePageViewModel>();
                }
            });

            // ご利用方法を見る
            WatchLectureCommand = Loaded.ToAsyncReactiveCommand();
            WatchLectureCommand.Subscribe(async () =>
            {
                try
                {
                    // The guide opens in the external browser, and GoBackAsync runs only after
                    // OpenAsync completes. An exception from either call is logged instead of
                    // escaping the command.
                    await Browser.OpenAsync(AppSettings.Instance.HowToUseAppUrl, BrowserLaunchMode.External);
                    await NavigationService.GoBackAsync();
                }
                catch (Exception ex)
                {
                    ViewModelBase.Logger.Log(ex.ToString());
                }
            });

            MenuCommand = Loaded.ToAsyncReactiveCommand();
            MenuCommand.Subscribe(async () => await NavigationService.NavigateAsync<MenuPageViewModel>());
        }

        public AsyncReactiveCommand LoginCommand { get; }

        public AsyncReactiveCommand AccountRegistrationCommand { get; }

        public AsyncReactiveCommand WithoutLoginCommand { get; }

        public AsyncReactiveCommand WatchLectureCommand { get; }

        public AsyncReactiveCommand MenuCommand { get; }

        /// <summary>
        /// 初期設定
        /// </summary>
        private async void Init()
        {
            // ステータスバー色変更
            SwitchTopBarColor(true);

            // Declared outside the try so the same instance can be looked up in the popup stack
            // after login or navigation.
            BusyIndicatorPage loadingPage = null;
            try
            {
                // ローディング画面
                loadingPage = new BusyIndicatorPage();
                await PopupNavigation.Instance.PushAsync(loadingPage);

                // Set before the version check and reset in the finally block, so it covers both
                // the retry loop and auto-login.
                IgnoreErrorAlert = true;

                // 最新化バージョン確認
                // 強制エラーの設定
                var falseAction = new Func<Task>(async () =>
                {
                    // ストアを開く
                    Device.BeginInvokeOnMainThread(async () => await Launcher.TryOpenAsync(UriHelper.GetStoreAppUri()));
                });
                // Blocks until CheckLatestVersion yields true. Each false result shows the update
                // message and runs falseAction, which RequestRetryUntilComplete starts with
                // Task.Run off the UI thread; that is why opening the store is dispatched to the
                // main thread.
                await RequestRetryUntilComplete(async () => await _accountService.CheckLatestVersion(),
                    ResourceUtils.GetResx("APP_MessageUpdate1"), falseAction);

                // 自動ログイン(バージョンチェックをしてから実行する)
                var autoLoginResult = await AutoLogin();

                // 自動ログインに成功したらホーム画面に遷移
                if (autoLoginResult is true)
                {
                    // Loaded stays false on this path, so the top page's commands never become
                    // usable.
                    await ToHomeWithNoStack();
                }
                else
                {
                    Loaded.Value = true;
                }

                // ローディングのポップアップが残っていたら削除する
                if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                {
                    // The popup is removed only if it is still on the popup stack, so a popup that
                    // navigation has already cleared is not removed a second time.
                    await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                }
            }
            finally
            {
                IgnoreErrorAlert = false;
            }
        }

        /// <summary>
        /// 自動ログイン
        /// </summary>
        protected async Task<bool?> AutoLogin()
        {
            // With no stored authorization the method returns false at once. It skips both the
            // server check and the device token removal below.
            var tokenResponse = StatusService.Authorization;
            if (tokenResponse == null)
            {
                return false;
            }

            // Stays false unless a confirmation call completes with true; any exception on the way
            // leaves it false.
            bool? login = false;
            try
            {
                // The stored token is handed to ApiService before ConfirmAuthorization is called.
                StatusService.UpdateAuthorization(ApiService, tokenResponse);
                login = await _accountService.ConfirmAuthorization();
            }
            catch (AuthenticationException)
            {
                try
                {
                    // An AuthenticationException gets exactly one refresh attempt. Confirmation is
                    // repeated only if RefreshToken returns true, and any failure here is logged
                    // with login left false.
                    if (await _accountService.RefreshToken())
                    {
                        login = await _accountService.ConfirmAuthorization();
                    }
                }
                catch (Exception ex)
                {
                    ViewModelBase.Logger.Log(ex.ToString(), Category.Exception);
                }
            }
            catch (Exception ex)
            {
                ViewModelBase.Logger.Log(ex.ToString(), Category.Exception);
            }

            // ログイン成功時
            if (login == true)
            {
                StatusService.SetLatestNotificationId();

                // デバイストークン情報登録
                try
                {
                    // A failed registration is logged but does not undo the login; the method
                    // still returns true.
                    await _pushNotificationService.RegistDeviceToken();
                }
                catch (Exception ex)
                {
                    ViewModelBase.Logger.Log(ex.ToString(), Category.Exception);
                }
                return true;
            }

            // デバイストークン情報削除
            try
            {
                // After a failed login the device token is removed through the push service's
                // retry helper. A failure there is logged and does not stop the stored
                // authorization from being removed next.
                await _pushNotificationService.RetryFuncUntilComplete(async () => await _pushNotificationService.RemoveDeviceToken(), 5000, 3);
            }
            catch (Exception ex)
            {
                ViewModelBase.Logger.Log(ex.ToString(), Category.Exception);
            }

            // tokenを削除
            StatusService.RemoveAuthorization(ApiService);

            return false;
        }

        /// <summary>
        /// 強制エラー処理
        /// </summary>
        /// <param name="func">API処理</param>
        /// <param name="falseMessage">強制エラーメッセージ</param>
        /// <returns></returns>
        protected async Task<bool> RequestRetryUntilComplete(Func<Task<object>> func, string falseMessage = null, Func<Task> falseAction = null)
        {
            // The loop has no attempt limit, and its only exit is the break after a true result,
            // so the method returns true whenever it returns at all.
            var result = false;
            while (true)
            {
                // 対象処理のAPIリクエスト開始
                var requestResult = (bool?)await RequestAsync(func);
                if (requestResult is true)
                {
                    result = true;
                    break;
                }

                // Each failed round shows at most one dialog, chosen in this order. A
                // CheckToTopError match shows its own message; any other exception except
                // AuthenticationException shows the generic server error; a plain false shows
                // falseMessage and runs falseAction. A null result with no exception, or with only
                // an AuthenticationException, shows nothing.
                if (CheckToTopError(Exception.Value))
                {
                    await PageDialogService.DisplayAlertAsync("", GetMessage(Exception.Value),
                        ResourceUtils.GetResx("COMMON_ButtonClose"));
                }

                // 予期せぬエラー
                else if (Exception.Value is not null and not AuthenticationException)
                {
                    // ダイアログ表示して、okが押されたらスプラッシュ画面に戻る
                    await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("APP_ErrorTitle6"),
                        ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
                // 強制エラー
                else if (requestResult is false)
                {
                    // For example, a version check answering false shows the update message, opens
                    // the store, waits five seconds and then asks again.
                    await PageDialogService.DisplayAlertAsync("", falseMessage,
                        ResourceUtils.GetResx("COMMON_ButtonClose"));
                    if (falseAction is not null)
                    {
                        await Task.Run(falseAction);
                    }
                }

                // 過度な処理が続く対策として、5秒間待機する
                await Task.Delay(5000);
            }

            return result;
        }

        /// <summary>
        /// イベントの解除
        /// </summary>
        public override void Destroy()
        {
            // Unsubscribes Init so that a later InitializeAsyncEvent does not restart start-up on
            // a destroyed page model.
            _eventAggregator?.GetEvent<InitializeAsyncEvent>().Unsubscribe(Init);
            base.Destroy();
        }
    }
}
