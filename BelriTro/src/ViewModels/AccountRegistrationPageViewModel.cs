/*
 * Collects an email address for a new account and checks it against the Required and
 * RegularExpression attributes. NextCommand is enabled only while Email reports no validation
 * errors. Running the command asks the account service, through the base class's RequestAsync
 * wrapper, to send a confirmation code. On a true result it opens the email authentication page
 * with the address; when a ServerShowErrorException was recorded in Exception it shows a localized
 * alert instead.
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
using System.Reactive.Subjects;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class AccountRegistrationPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// メールアドレス
        /// </summary>
        [Required]
        [RegularExpression(@"^[a-zA-Z0-9\-._+]+@[a-zA-Z0-9\-._]+\.[A-Za-z]+$")]
        public ReactiveProperty<string> Email { get; } = new ReactiveProperty<string>("");

        /// <summary>
        /// The dependencies are passed to the base class, except accountService, which is captured
        /// only by the command handler below.
        /// </summary>
        public AccountRegistrationPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService
            )
            : base(navigationService, pageDialogService, apiService)
        {
            // バリデーション
            Email.SetValidateAttribute(() => Email);

            // ボタン有効制御
            NextCommand = new[]
            {
                Email.ObserveHasErrors,
            }.CombineLatestValuesAreAllFalse()
                .ToAsyncReactiveCommand();

            NextCommand.Subscribe(async _ =>
            {
                // 送信リクエストモデル
                var requestModel = new MailAddressReqestModel()
                {
                    MailAddress = this.Email.Value,
                };

                // The pattern match sends false, null and any non-bool result to the else branch,
                // which only alerts when the base class has stored a ServerShowErrorException;
                // other failures show nothing here.
                if (await RequestAsync(async () => await accountService.SendConfirmCode(requestModel)) is bool result && result)
                {
                    AccountCreateReqestModel account = new AccountCreateReqestModel()
                    {
                        MailAddress = this.Email.Value,

                    };
                    NavigationParameters param = new NavigationParameters();
                    // nameof(account) produces the key "account", so the receiving page must read
                    // it under that exact name; at this step only MailAddress is filled in.
                    param.Add(nameof(account), account);
                    await NavigationService.NavigateAsync<EmailAuthenticationForRegistrationPageViewModel>(param);
                }
                else if (Exception.Value is ServerShowErrorException)
                {
                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_ErrorEmail1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }

        /// <summary>
        /// 新規作成コマンド
        /// </summary>
        public AsyncReactiveCommand NextCommand { get; }
    }
}
