/*
 * Checks the code that was emailed for logging in to a known account, then finishes the sign-in.
 * OnNavigatedTo stores the address and account id handed over by the login page. The command sends
 * the entered code with that id, and only when verification yields true does it run Login. The app
 * goes home only when Login also yields true. An error the server asks to show lowers the login
 * attempt count this page shares with the login page, and that count also disables the command
 * once it reaches zero.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ReqestModels;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    public class EmailAuthenticationForLoginPageViewModel : EmailAuthenticationPageViewModelBase
    {
        /// <summary>
        /// Filled only in OnNavigatedTo from the "accountId" parameter, so it must be set before
        /// the command can send a meaningful request.
        /// </summary>
        long _accountId;

        readonly IAccountService _accountService;
        readonly IPushNotificationService _pushNotificationService;

        public EmailAuthenticationForLoginPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService,
            IPushNotificationService pushNotificationService)
            : base(navigationService, pageDialogService, apiService)
        {
            _accountService = accountService;
            _pushNotificationService = pushNotificationService;

            // The error shows once the shared remaining-attempt count is zero or below; e.g. a
            // count going from 1 to 0 turns it on.
            ShowErrorText = StatusService.LoginTryableCount
                .Select(x => x <= 0)
                .ToReadOnlyReactivePropertySlim();

            ErrorText.Value = ResourceUtils.GetResx("Login_Error1");

            // Enabled only while both inputs are false: the code has no validation errors and the
            // attempt limit is not reached.
            AuthenticationCommand = new[] { Code.ObserveHasErrors, ShowErrorText }
                .CombineLatestValuesAreAllFalse()
                .ToAsyncReactiveCommand();

            AuthenticationCommand.Subscribe(async () =>
            {
                var request = new VerifyLoginConfirmCodeModel
                {
                    ConfirmCode = this.Code.Value,
                    AccountId = this._accountId,
                };

                var result = await this.RequestAsync(async () =>
                {
                    return await _accountService.VerifyLogin(request);
                });

                // The result is type-checked: null, false or a non-boolean value all skip the
                // login step and fall to the error branch check.
                if (result is bool && (bool)result == true)
                {
                    result = await this.RequestAsync(async () =>
                    {
                        return await Login();
                    });

                    if (result is bool && (bool)result == true)
                    {
                        await this.ToHomeWithNoStack(null);
                    }
                }
                else if (Exception.Value is ServerShowErrorException)
                {
                    // The expiry date is stamped only on the first failure; later failures keep it
                    // and just decrement, e.g. 3 becomes 2.
                    StatusService.LoginTryableCountExpiryDate ??= DateTime.Today;
                    StatusService.LoginTryableCount.Value--;

                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("EmailAuthentication_ErrorMessage1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }

        #region Override Methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            Email.Value = parameters.GetValue<string>("mailAddress");
            // The address and id are assigned before the base handler runs.
            _accountId = parameters.GetValue<long>("accountId");

            base.OnNavigatedTo(parameters);
        }

        #endregion Override Methods

        #region private methods

        /// <summary>
        /// Returns ConfirmAuthorization's result unless it is true, in which case the token
        /// registration result replaces it, so true means both steps succeeded; null or false skips
        /// the notification steps.
        /// </summary>
        async Task<bool?> Login()
        {
            var ret = await _accountService.ConfirmAuthorization();
            if (ret == true)
            {
                StatusService.SetLatestNotificationId();

                ret = await _pushNotificationService.RegistDeviceToken();
            }
            return ret;
        }

        #endregion private methods
    }
}
