/*
 * Base for pages where a credit card is entered. It has four validated inputs for the number,
 * expiry, holder and security code, plus a command that opens the card scan page. When navigation
 * returns here with a scanned card, the card's values fill the inputs, and the expiry is converted
 * to the MM/YY form that the validation expects.
 */
using System.ComponentModel.DataAnnotations;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Models;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// クレジットカード情報を入力する画面の基底
    /// </summary>
    public class CreditCardInformationPageViewModelBase : ApiViewModelBase
    {
        /// <summary>
        /// カード番号
        /// </summary>
        [Required]
        [RegularExpression("^[0-9]{14,16}$")]
        public ReactiveProperty<string> CardNumber { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 有効期限（MM/YY）
        /// </summary>
        [Required]
        [RegularExpression("^(0[1-9]|1[0-2])/[0-9]{2}$")]
        public ReactiveProperty<string> ExpirationDate { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// カード名義人
        /// </summary>
        [Required]
        [MaxLength(40)]
        public ReactiveProperty<string> CardHolder { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// セキュリティコード
        /// </summary>
        [Required]
        [RegularExpression("^[0-9]{3,4}$")]
        public ReactiveProperty<string> SecurityCode { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// カードを読み取るボタンのコマンド
        /// </summary>
        public AsyncReactiveCommand ScanCommand { get; } = new AsyncReactiveCommand();

        public CreditCardInformationPageViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService)
            : base(navigationService, pageDialogService, apiService)
        {
            // Attaching the data annotation attributes makes each property report errors by its
            // Required, RegularExpression and MaxLength rules. For example, a 13-digit number
            // fails the 14 to 16 digit pattern.
            CardNumber.SetValidateAttribute(() => CardNumber);
            ExpirationDate.SetValidateAttribute(() => ExpirationDate);
            CardHolder.SetValidateAttribute(() => CardHolder);
            SecurityCode.SetValidateAttribute(() => SecurityCode);

            ScanCommand.Subscribe(async () => await NavigationService.NavigateAsync<CreditCardScanPageViewModel>());
        }

        /// <summary>
        /// 読み取り画面から戻った時は読み取ったカードを入力します
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // This runs on any navigation to this page, so a missing card parameter leaves the
            // inputs unchanged.
            var card = parameters.GetValue<CreditCardModel>("cardModel");
            if (card != null)
            {
                CardNumber.Value = card.CardNumber;
                // For example, month 3 gives 03, and only the last two digits of the year are
                // kept, so a four-digit year and its two-digit form give the same result.
                ExpirationDate.Value = $"{card.ExpiryMonth:00}/{card.ExpiryYear % 100:00}";
                CardHolder.Value = card.CardholderName;
                SecurityCode.Value = card.Cvv;
            }
        }
    }
}
