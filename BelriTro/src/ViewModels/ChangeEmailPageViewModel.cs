/*
 * Starts an email change by showing the current address from local settings and validating a new
 * address. NavigateCommand is enabled only while NewEmail has no validation errors. Running it
 * asks the account service, through RequestAsync, for a change-confirmation code. On a true result
 * the new address goes to the change-authentication page; when a ServerShowErrorException is
 * recorded, a localized alert is shown.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ReqestModels;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Linq;

namespace BelriTro.ViewModels
{
    public class ChangeEmailPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// 新メールアドレス
        /// </summary>
        [Required]
        [RegularExpression(@"^[a-zA-Z0-9\-._+]+@[a-zA-Z0-9\-._]+\.[A-Za-z]+$")]
        public ReactiveProperty<string> NewEmail { get; }

        /// <summary>
        /// 現在のメールアドレス
        /// </summary>
        public ReactivePropertySlim<string> CurrentEmail { get; }

        public ChangeEmailPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService)
            : base(navigationService, pageDialogService, apiService)
        {
            // The current address is read once here and is not refreshed afterward. It is the
            // first stored address, or an empty string when the setting, account info or address
            // list is null or the list is empty.
            NewEmail = new ReactiveProperty<string>("");
            // 現在のメール
            CurrentEmail = new ReactivePropertySlim<string>(StatusService.LocalSetting.Value?.AccountInfo?.MailAddresses?.FirstOrDefault()?.MailAddress ?? "");

            // バリデーション
            NewEmail.SetValidateAttribute(() => NewEmail);

            // ボタン有効制御
            NavigateCommand = NewEmail.ObserveHasErrors.Select(x => !x)
                .ToAsyncReactiveCommand();

            NavigateCommand.Subscribe(async _ =>
            {
                // 送信リクエストモデル
                var requestModel = new MailAddressReqestModel()
                {
                    MailAddress = this.NewEmail.Value,
                };

                // As in registration, only a bool true counts as success; false or null falls
                // through, and an alert appears only for a ServerShowErrorException.
                if (await RequestAsync(async () => await accountService.SendChangeMailConfirmCode(requestModel)) is bool result && result)
                {
                    NavigationParameters param = new NavigationParameters();
                    // The key "newEmail" must match the key read in
                    // EmailAuthenticationForChangePageViewModel.OnNavigatedTo, and the value is a
                    // plain string rather than a request model.
                    param.Add("newEmail", this.NewEmail.Value);
                    await NavigationService.NavigateAsync<EmailAuthenticationForChangePageViewModel>(param);
                }
                else if (Exception.Value is ServerShowErrorException)
                {
                    await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_ErrorEmail1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            });
        }

        /// <summary>
        /// 次へボタンコマンド
        /// </summary>
        public AsyncReactiveCommand NavigateCommand { get; }
    }
}
