/*
 * Registers a credit card from the four card inputs held by the base view model, then returns to
 * the previous page with the card's details. The register command is enabled only while none of
 * the inputs reports an error. When it runs, it calls RegistCard through the base RequestAsync
 * wrapper. RegistCard first exchanges the raw card data for a token and then saves the card for
 * the member with that token.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTro.Services.GMOPGLib;
using BelriTro.Services.GMOPGLib.Inputs;
using BelriTro.Services.GMOPGLib.Outputs;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    public class RegisterCreditCardPageViewModel : CreditCardInformationPageViewModelBase
    {
        private readonly ITokenApiService _tokenApiService;
        private readonly IPaymentService _paymentService;

        public AsyncReactiveCommand RegisterCommand { get; } = new AsyncReactiveCommand();

        public RegisterCreditCardPageViewModel(INavigationService navigationService,
                                               IPageDialogService pageDialogService,
                                               IApiService apiService,
                                               ITokenApiService tokenApiService,
                                               IPaymentService paymentService)
                                          : base(navigationService,
                                                 pageDialogService,
                                                 apiService)
        {
            _tokenApiService = tokenApiService;
            _paymentService = paymentService;
            // Replaces the command so it can run only while card number, expiry, holder and
            // security code all report no errors; CombineLatest waits until each source has
            // produced a value.
            RegisterCommand = new[] { CardNumber.ObserveHasErrors,
                                      ExpirationDate.ObserveHasErrors,
                                      CardHolder.ObserveHasErrors,
                                      SecurityCode.ObserveHasErrors }.CombineLatestValuesAreAllFalse()
                                                                     .ToAsyncReactiveCommand();

            RegisterCommand.Subscribe(async () =>
            {
                try
                {
                    // The as cast yields null both when the wrapped call returns null and when its
                    // result is another type, so either case skips the success path without a
                    // message.
                    var regResult = await RequestAsync(async () => await RegistCard()) as SaveCardOutput;

                    if (regResult is not null)
                    {
                        await pageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx(@"RegisterCreditCard_Message1"), ResourceUtils.GetResx(@"COMMON_ButtonClose"));
                        // Only the card sequence from the save result is persisted in local
                        // settings, not the card number itself.
                        StatusService.LocalSetting.Value.CardSeq = regResult.CardSeq;

                        var card = new CardInfo
                        {
                            cardNo = CreditCardHelper.ToCardNoString(CardNumber.Value, true),
                            expire = ExpirationDate.Value,
                        };
                        // The previous page receives the card under the key "cardInfo"; only the
                        // helper-formatted number and the expiry in its entered form are passed,
                        // never the holder or security code.
                        NavigationParameters navigationParams = new NavigationParameters { { "cardInfo", card } };
                        await NavigationService.GoBackAsync(navigationParams);
                    }
                }
                catch (GMOErrorException ex)
                {
                    Logger.Log(ex.ToString(), Category.Exception, Priority.None);
                    await pageDialogService.DisplayAlertAsync(ResourceUtils.GetResx(@"RegisterCreditCard_ErrorTitle1"), ResourceUtils.GetResx(@"RegisterCreditCard_ErrorMessage1"), ResourceUtils.GetResx(@"COMMON_ButtonClose"));
                }
            });
        }

        private async Task<SaveCardOutput> RegistCard()
        {
            string token = null;

            // Expiry is rebuilt from characters 3–4 followed by characters 0–1 of the entered
            // value, e.g. "08/27" becomes "2708"; the entered value must be at least five
            // characters long or Substring throws.
            var input = new CardInfo()
            {
                cardNo = CardNumber.Value,
                expire = ExpirationDate.Value.Substring(3, 2) + ExpirationDate.Value.Substring(0, 2),
                holderName = CardHolder.Value,
                securityCode = SecurityCode.Value,
                tokenNumber = 1
            };

            var output = await _tokenApiService.GetToken(input);
            // A token is taken only when a response exists and its first result code is "000"; any
            // other outcome leaves token null, so no save is attempted and the method returns
            // null.
            if (output != null && output.resultCode[0] == "000")
            {
                token = output.tokenObject.token[0];
            }

            if (token is not null)
            {
                return await _paymentService.SaveMemberCard(token);
            }

            return null;
        }
    }
}
