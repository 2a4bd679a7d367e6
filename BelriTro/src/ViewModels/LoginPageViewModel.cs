/*
 * Takes an email address and asks the server to send a login confirmation code. A long result is
 * the account id, which is passed with the address to the code entry page. This page and that one
 * share StatusService.LoginTryableCount. When the count is zero or below, LoginCountOver is true
 * and the command is disabled. A server-shown error here lowers the count.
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
using System.ComponentModel.DataAnnotations;
using System.Reactive.Linq;

namespace BelriTro.ViewModels
{
    public class LoginPageViewModel : ApiViewModelBase
    {
        [Required]
        [RegularExpression("^[a-zA-Z0-9\\-._+]+@[a-zA-Z0-9\\-._]+\\.[A-Za-z]+$")]
        public ReactiveProperty<string> Email { get; } = new ReactiveProperty<string>("");

        public ReadOnlyReactivePropertySlim<bool> LoginCountOver { get; }

        public AsyncReactiveCommand NextCommand { get; }

        public LoginPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService)
            : base(navigationService, pageDialogService, apiService)
        {
            // Hooks the attributes above into the property so ObserveHasErrors reports them.
            this.Email.SetValidateAttribute(() => Email);

            LoginCountOver = StatusService.LoginTryableCount
                .Select(x => x <= 0)
                .ToReadOnlyReactivePropertySlim();

            NextCommand = new[]
              {
                  Email.ObserveHasErrors,
                  LoginCountOver
              }
            .CombineLatestValuesAreAllFalse()
            .ToAsyncReactiveCommand();

            NextCommand.Subscribe(async () =>
            {
                var request = new ConfirmCodeReqestModel
                {
                    MailAddress = this.Email.Value
                };

                var result = await this.RequestAsync(async () =>
                {
                    return await accountService.SendLoginConfirmCode(request);
                });

                // Only a long counts as success; any other result falls through, and unless the
                // error is a ServerShowErrorException nothing further happens.
                if (result is long)
                {
                    var accountId = (long)result;

                    var navParam = new NavigationParameters
                    {
                        { "accountId", accountId },
                        { "mailAddress", this.Email.Value }
                    };

                    await this.NavigationService.NavigateAsync<EmailAuthenticationForLoginPageViewModel>(navParam);
                }
                else if(Exception.Value is ServerShowErrorException)
                {
                    // The expiry date is stamped on the first failure only; each failure then
                    // decrements, e.g. 1 to 0, which disables the command.
                    StatusService.LoginTryableCountExpiryDate ??= DateTime.Today;
                    StatusService.LoginTryableCount.Value--;

                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("Login_Error2"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }
    }
}
