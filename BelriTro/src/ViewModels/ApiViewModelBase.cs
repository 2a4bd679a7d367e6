/*
 * Wraps view-model API calls so that failures are caught, logged, stored in the observable
 * Exception property and turned into alerts, with one retry after a token refresh.
 * ExecuteLoadingAsync shows a busy popup and delegates to RequestAsync, which runs the call on a
 * background task and sorts each exception type into silent, alerting or go-to-top handling.
 * GetMessage and CheckToTopError pick the text and severity from the HTTP status. ShowError and
 * ShowToTopError post dialogs to the main thread. IgnoreErrorAlert is shared state that suppresses
 * every alert and the navigation after a fatal one.
 */
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using Reactive.Bindings;
using BelriTro.Models;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using BelriTro.Helpers;
using BelriTro.Views;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    public class ApiViewModelBase : ViewModelBase
    {
        protected IApiService ApiService { get; private set; }
        public bool IgnoreErrorAlert { get; set; }
        /// <summary>
        /// Holds the exception from the latest attempt in RequestAsync. It is null when that
        /// attempt succeeded or threw GMOErrorException, because it is cleared before each attempt.
        /// </summary>
        public ReactivePropertySlim<Exception> Exception { get; private set; }

        //refreshtokenで使用するのでAccountService.Refretokenを直接listするとおかしくなる
        private readonly IAccountService _accountService = (IAccountService)Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IAccountService));


        public ApiViewModelBase(
            INavigationService navigationService, IPageDialogService pageDialogService,IApiService apiService
            ) : base(navigationService, pageDialogService)
        {
            ApiService = apiService;
            IgnoreErrorAlert = false;
            Exception = new ReactivePropertySlim<Exception>();
        }

        /// <summary>
        /// TokenAPI有効期限切れの際、処理を再実行する
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        protected virtual async Task<object> RequestAsync(Func<Task<object>> func)
        {
            object result = null;
            var errorMessage = string.Empty;

            // Only the authentication handler sets this, so the retry decision is made after the
            // first attempt has returned.
            bool refreshedToken = false;
            Func<Task<object>> request = async () =>
            {
                // Cleared at the start of each attempt, so after a retry it reflects only the
                // second attempt.
                Exception.Value = null;
                try
                {
                    return await func();

                }
                catch (GMOErrorException)
                {
                    // GMOErrorException leaves RequestAsync unlogged and without an alert; in
                    // ExecuteLoadingAsync the finally block still removes the popup.
                    throw;
                }
                catch (ServerShowErrorException serverError)
                {
                    // No alert is shown here; the error is visible only through Exception.
                    Exception.Value = serverError;
                    Logger.Log($"ServerShowErrorException:{GetMessage(serverError)}", Category.Info, Priority.None);
                }
                catch (AuthenticationException authenticationException)
                {
                    // This attempt returns null. If the refresh succeeds the request runs once
                    // more, and a second authentication failure refreshes again but makes no third
                    // attempt.
                    Exception.Value = authenticationException;
                    Logger.Log($"AuthenticationException:{GetMessage(authenticationException)}", Category.Info, Priority.None);

                    //ユーザー認証エラーの時
                    refreshedToken = await RefreshToken();
                }
                catch(ServerErrorException serverErrorException)
                {
                    Exception.Value = serverErrorException;
                    errorMessage = GetMessage(serverErrorException);
                    Logger.Log(string.Format("ServerErrorException:{0}", serverErrorException), Category.Exception, Priority.None);
                    // For example, a 503 status goes to ShowToTopError, which alerts and then
                    // navigates to the top page, while a 500 status only shows the message.
                    if (CheckToTopError(serverErrorException.HttpStatusCode))
                    {
                        await ShowToTopError(errorMessage);
                    }
                    else
                    {
                        ShowError(errorMessage);
                    }                    
                }
                catch (Exception exception)
                {
                    Exception.Value = exception;
                    Logger.Log(exception.ToString(), Category.Exception, Priority.None);
                    ShowError(ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("APP_ErrorTitle6"));
                }

                return null;
            };
            // Both attempts run on a thread-pool task, which is why the alert helpers marshal to
            // the main thread.
            result = await Task.Run(request);
            if (refreshedToken)
            {
                result = await Task.Run(request);
            }
            return result;
        }

        /// <summary>
        /// Returns false when the account service reports failure or throws. In the throwing case a
        /// generic alert is shown, and RequestAsync makes no retry.
        /// </summary>
        protected async Task<bool> RefreshToken()
        {
            bool noError = false;
            try
            {
                noError = await _accountService.RefreshToken();
            }
            catch (Exception exception)
            {
                Logger.Log(exception.ToString(), Category.Exception, Priority.None);
                ShowError(ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("APP_ErrorTitle6"));
            }

            return noError;
        }

        /// <summary>
        /// Pushes a busy popup only when no popup is open, so a call started while another popup is
        /// showing adds no second indicator.
        /// </summary>
        protected async Task<object> ExecuteLoadingAsync(Func<Task<object>> func, string progressMessage = "")
        {
            return await Task.Run(async () =>
            {
                // Stays null when a popup was already open, so the finally block does not find it
                // on the stack and removes nothing.
                BusyIndicatorPage loadingPage = null;
                try
                {
                    if (PopupNavigation.Instance.PopupStack.Count == 0)
                    {
                        loadingPage = new BusyIndicatorPage();
                        if (!string.IsNullOrEmpty(progressMessage))
                        {
                            ((BusyIndicatorPageViewModel)loadingPage.BindingContext).ProgressText.Value = progressMessage;
                        }

                        await PopupNavigation.Instance.PushAsync(loadingPage);
                    }

                    return await this.RequestAsync(func);
                }
                finally
                {
                    // Runs on success, on a null result and when GMOErrorException propagates, so
                    // the indicator is removed however the request ends.
                    if (PopupNavigation.Instance.PopupStack.Count != 0
                        && PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                    {
                        await PopupNavigation.Instance.RemovePageAsync(loadingPage);
                    }
                }

            });
        }

        /// <summary>
        /// Anything but ServerErrorException returns false, so only server status codes can make an
        /// error fatal.
        /// </summary>
        protected bool CheckToTopError(Exception e)
        {
            if (e is ServerErrorException se)
            {
                return CheckToTopError(se.HttpStatusCode);
            }
            return false;
        }
        /// <summary>
        /// True for 503, 501 and 406, the statuses that send the user back to the top page.
        /// </summary>
        protected bool CheckToTopError(HttpStatusCode code)
        {
            if (HttpStatusCode.ServiceUnavailable.Equals(code)
                || HttpStatusCode.NotImplemented.Equals(code)
                || HttpStatusCode.NotAcceptable.Equals(code))
            {
                //システムメンテナンス中
                //ヴァージョンがおかしい
                //駐車場満車
                return true;
            }

            return false;
        }

        protected string GetMessage(Exception exception)
        {
            string message;
            if (exception is ServerErrorException serverErrorException)
            {

                // A 406 status gets a fixed resource message in place of the server's text.
                if (HttpStatusCode.NotAcceptable.Equals(serverErrorException.HttpStatusCode))
                {
                    //駐車場満車
                    message = ResourceUtils.GetResx("SERVER_ErrorParking");
                }
                else
                {
                    message = serverErrorException.Error?.Message;
                }
            }
            else if(exception is GMOErrorException gmoError)
            {
                message = gmoError.Message;
            }
            else
            {
                message = exception.Message;
            }

            // Example: a ServerErrorException with a 500 status and a null Error yields null here,
            // so the generic SERVER_ErrorOther1 text is returned.
            if (!string.IsNullOrEmpty(message))
            {
                return message;
            }
            else
            {
                return ResourceUtils.GetResx("SERVER_ErrorOther1");
            }
        }
        /// <summary>
        /// Returns at once. IgnoreErrorAlert is read when the posted action runs on the main
        /// thread, not when ShowError is called.
        /// </summary>
        protected void ShowError(string message,string title = "")
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!IgnoreErrorAlert)
                {
                    await PageDialogService.DisplayAlertAsync(title, message, ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }

        /// <summary>
        /// 致命的なエラー ホームへ戻る
        /// </summary>
        /// <returns></returns>
        protected async Task ShowToTopError(string message)
        {
            // The returned task completes once this is posted, so awaiting it does not wait for
            // the alert or the navigation.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!IgnoreErrorAlert)
                {
                    await PageDialogService.DisplayAlertAsync("", message, ResourceUtils.GetResx("COMMON_ButtonClose"));
                    // Runs only after the user closes the alert, and is skipped along with it when
                    // IgnoreErrorAlert is true.
                    await GoBackTopWithNoStack(null);
                }
            });

        }
    }
}
