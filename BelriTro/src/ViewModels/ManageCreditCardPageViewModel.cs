/*
 * Shows whether a credit card is registered and lets the user add or delete it. OnNavigatedTo
 * takes the card from the "cardInfo" navigation parameter and sets Registered and CardInfo from
 * it. RegisterCommand opens the card registration page. UnregisterCommand asks for confirmation,
 * then deletes the card identified by the locally stored CardSeq through the payment service, and
 * on success marks the page unregistered and resets CardSeq.
 */
using System;
using System.Reactive.Linq;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTro.Services.GMOPGLib;
using BelriTro.Services.GMOPGLib.Inputs;

namespace BelriTro.ViewModels
{
    public class ManageCreditCardPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// クレジット登録済みフラグ
        /// </summary>
        public ReactiveProperty<bool> Registered { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// クレジットカード情報
        /// </summary>
        public ReactivePropertySlim<CardInfo> CardInfo { get; } = new ReactivePropertySlim<CardInfo>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        /// <summary>
        /// クレジットカード削除コマンド
        /// </summary>
        public AsyncReactiveCommand UnregisterCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// クレジットカード登録コマンド
        /// </summary>
        public AsyncReactiveCommand RegisterCommand { get; } = new AsyncReactiveCommand();
		
		public ManageCreditCardPageViewModel(INavigationService navigationService
			, IPageDialogService pageDialogService
			, IApiService apiService
			, IPaymentService paymentService
		)
			: base(navigationService, pageDialogService, apiService)
		{
			RegisterCommand.Subscribe(async () =>
			{
				await NavigationService.NavigateAsync<RegisterCreditCardPageViewModel>();
			});

			UnregisterCommand.Subscribe(async () =>
			{
				// The delete runs only when the user picks the Yes button; No leaves everything
				// unchanged.
				if (await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("ManageCreditCard_ConfirmationMessage1"), ResourceUtils.GetResx("COMMON_ButtonYes"), ResourceUtils.GetResx("COMMON_ButtonNo")))
				{
					try
					{
						var cardSeq = this.StatusService.LocalSetting.Value.CardSeq;

						var result = await this.RequestAsync(async () => await paymentService.DeleteCard(cardSeq));
						// Success counts only when the result is a bool equal to true; null, false
						// or any other value leaves Registered and CardSeq untouched.
						if (result is bool && (bool)result)
						{
							await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("ManageCreditCard_Message1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
							this.Registered.Value = false;
							// CardInfo is not cleared here, so it still holds the deleted card's
							// details while Registered is false.
							this.StatusService.LocalSetting.Value.CardSeq = "0";
						}
					}
					catch (GMOErrorException e)
					{
						// Only GMOErrorException is caught and shown as a dialog; other exceptions
						// leave this handler.
						Logger.Log(e.ToString(), Category.Exception);
						this.ShowError(ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("APP_ErrorTitle6"));
					}
				}
			});
		}

        /// <summary>
        /// ページ表示時
        /// </summary>
        /// <param name="parameters">ナビゲーションパラメータ</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            var cardInfo = parameters.GetValue<CardInfo>("cardInfo");
            // A null card marks the page as unregistered.
            this.Registered.Value = cardInfo != null;
            this.CardInfo.Value = cardInfo;
        }
    }
}
