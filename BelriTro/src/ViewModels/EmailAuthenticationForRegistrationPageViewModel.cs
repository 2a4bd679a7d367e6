/*
 * Finishes creating an account by verifying the code emailed during sign-up. The request carries
 * the entered code, the address from the account model passed in from sign-up, the device id and
 * the current Firebase push token. When RegisterAccount and then ConfirmAuthorization both yield
 * true, the device token is registered and the app moves to vehicle registration with an
 * "accountRegistered" flag. A completion message follows that move. Server errors only raise an
 * alert; unlike the login flow, no attempt counter is touched.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.DependencyServices;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ReqestModels;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace BelriTro.ViewModels
{
    public class EmailAuthenticationForRegistrationPageViewModel : EmailAuthenticationPageViewModelBase
    {
        readonly IPushNotificationService _pushNotificationService;
        /// <summary>
        /// Holds the sign-up data across visits; OnNavigatedTo reads its address into Email and the
        /// command reads it for the request.
        /// </summary>
        AccountCreateReqestModel _account;

        public EmailAuthenticationForRegistrationPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService,
            IAssemblyService assemblyService,
            IPushNotificationService pushNotificationService)
            : base(navigationService, pageDialogService, apiService)
        {
            _pushNotificationService = pushNotificationService;

            // Shown whenever ErrorText differs from the empty string; a null value also counts as
            // different.
            ShowErrorText = ErrorText
                .Select(x => x != string.Empty)
                .ToReadOnlyReactivePropertySlim();

            // Enabled purely by code validation; there is no attempt limit on this page.
            AuthenticationCommand = Code
                .ObserveHasErrors
                .Select(x => !x)
                .ToAsyncReactiveCommand();

            AuthenticationCommand.Subscribe(async () =>
            {
                var request = new VerifyConfirmMailV3ReqestModel
                {
                    ConfirmCode = this.Code.Value,
                    MailAddress = this._account.MailAddress,
                    DeviceId = assemblyService.GetDeviceID(),
                    DeviceToken = Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.Token
                };

                var result = await this.RequestAsync(async () =>
                {
                    return await accountService.RegisterAccount(request);
                });

                // Anything but a boolean true, including null, skips authorization and goes to the
                // error branch check.
                if (result is bool && (bool)result == true)
                {
                    result = await this.RequestAsync(async () =>
                    {
                        return await accountService.ConfirmAuthorization();
                    });

                    if (result is bool && (bool)result == true)
                    {
                        // The registration result is discarded, so navigation continues whether or
                        // not it succeeded.
                        _ = await _pushNotificationService.RegistDeviceToken();

                        var navParam = new NavigationParameters();
                        navParam.Add("accountRegistered", true);

                        await NavigationService.NavigateAsync<RegisterVehiclePageViewModel>(navParam);

                        // Awaited after NavigateAsync returns, so the message comes only once the
                        // navigation call has finished.
                        await pageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("EmailAuthenticationForRegistration_MessageTitle1"), ResourceUtils.GetResx("EmailAuthenticationForRegistration_Message1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                    }
                }
                else if (Exception.Value is ServerShowErrorException)
                {
                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("EmailAuthentication_ErrorMessage1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }

        #region Override Methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The account model comes from the sign-up screen; coming back from the next screen
            // brings none, so the one already held is kept.
            _account = parameters.GetValue<AccountCreateReqestModel>("account") ?? _account;
            // The first arrival must carry an account, since nothing else sets _account before it
            // is read here.
            Email.Value = this._account.MailAddress;

            base.OnNavigatedTo(parameters);
        }

        #endregion Override Methods
    }
}
