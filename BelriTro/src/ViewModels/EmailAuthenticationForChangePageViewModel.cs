/*
 * Confirms an email change by sending the entered code and the new address together to the account
 * service. The address arrives as the "newEmail" navigation parameter and is stored in the
 * inherited Email property. ShowErrorText becomes true whenever ErrorText is not empty.
 * AuthenticationCommand is enabled only while Code has no validation errors. On success the
 * handler alerts the user, navigates to the account menu page and removes the change pages.
 */
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTroApiModels.Models.ReqestModels;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Services;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;

namespace BelriTro.ViewModels
{
    public class EmailAuthenticationForChangePageViewModel : EmailAuthenticationPageViewModelBase
    {
        public EmailAuthenticationForChangePageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService
            )
            : base(navigationService, pageDialogService, apiService)
        {
            // テキストが空かどうか
            ShowErrorText = this.ErrorText.Select(x => x != string.Empty).ToReadOnlyReactivePropertySlim();

            // 「次へ進む」ボタン制御
            AuthenticationCommand = Code.ObserveHasErrors
                                        .Select(x => !x)
                                        .ToAsyncReactiveCommand();

            // The request pairs Code with Email, so it depends on OnNavigatedTo having already
            // filled Email with the new address.
            AuthenticationCommand.Subscribe(async _ =>
            {
                // 送信リクエストモデル
                var requestModel = new ChangeEmailReqestModel()
                {
                    ConfirmCode = this.Code.Value,
                    MailAddress = this.Email.Value,
                };

                if (await RequestAsync(async () => await accountService.ChangeMailAddress(requestModel)) is bool result && result)
                {
                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("EmailAuthenticationForChange_Message1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                    // The old account menu page is removed before NavigateAsync so the navigation
                    // creates a fresh one. The change page and this page are removed only after
                    // that call, while this page is still the one navigating.
                    INavigationUtils.RemoveTargetViewModelPage<MenuAccountPageViewModel>();
                    await NavigationService.NavigateAsync<MenuAccountPageViewModel>();
                    INavigationUtils.RemoveTargetViewModelPage<ChangeEmailPageViewModel>();
                    INavigationUtils.RemoveTargetViewModelPage<EmailAuthenticationForChangePageViewModel>();
                }
                else if (Exception.Value is ServerShowErrorException)
                {
                    // Reached only when RequestAsync did not return true and the base class
                    // recorded a ServerShowErrorException; any other failure shows no alert here.
                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("EmailAuthentication_ErrorMessage1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // 遷移元画面から受け取ったメールアドレスを代入
            Email.Value = parameters.GetValue<string>("newEmail");
            // Email is assigned before the base call, so any processing the base class does on
            // navigation already sees the new address.
            base.OnNavigatedTo(parameters);
        }

    }
}
