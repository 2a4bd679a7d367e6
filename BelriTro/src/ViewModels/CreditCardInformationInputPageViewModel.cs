/*
 * Collects manually entered card details, confirms with the user, and runs a one-off card payment.
 * The details are exchanged for a token, the token is posted to the card-execution endpoint, and
 * the returned order ID is polled for its GMO status. Every outcome becomes a single status
 * string, which ExecTranCompleted maps to the completion page or to an alert followed by the fee
 * display or payment-method selection page. StatusService local settings supply the expiry flag
 * and in/out key, and receive the order ID and refreshed fee model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.Navigation;
using ZXing;
using Prism.Services;
using BelriTro.Services;
using BelriTro.Services.GMOPGLib.Inputs;
using BelriTro.Models;
using BelriTro.Helpers;
using BelriTro.Services.GMOPGLib;
using BelriTro.Common;
using BelriTro.Services.GMOPGLib.Outputs;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.ViewModels
{
    public class CreditCardInformationInputPageViewModel : CreditCardInformationPageViewModelBase
    {
        private readonly IPaymentService _paymentService;
        private readonly ITokenApiService _tokenApiService;

        public AsyncReactiveCommand PayCommand { get; } = new AsyncReactiveCommand();

        public CreditCardInformationInputPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService,
            IPaymentService paymentService, ITokenApiService tokenApiService)
            : base(navigationService, pageDialogService, apiService)
        {
            _paymentService = paymentService;
            _tokenApiService = tokenApiService;

            // The command can run only while none of the four input properties reports validation
            // errors. As an AsyncReactiveCommand it also stays disabled while a previous run is
            // still executing, which blocks a second submission during payment.
            PayCommand = new[]
            {
                CardNumber.ObserveHasErrors,
                ExpirationDate.ObserveHasErrors,
                CardHolder.ObserveHasErrors,
                SecurityCode.ObserveHasErrors,
            }
            .CombineLatestValuesAreAllFalse()
            .ToAsyncReactiveCommand();
            PayCommand.Subscribe(async () =>
            {
                // Declining the confirmation ends the handler before any payment call or
                // navigation.
                if(!await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(KeyResx.COMMON_ConfirmationTitle1),
                    ResourceUtils.GetResx(KeyResx.CreditCardInformationInput_ConfirmationMessage1),
                    ResourceUtils.GetResx(KeyResx.COMMON_ButtonYes),
                    ResourceUtils.GetResx(KeyResx.COMMON_ButtonNo)))
                {
                    return;
                }

                string status = null;
                // If the local payment window has already expired, no request is sent and the
                // timeout path is taken directly.
                if(StatusService.LocalSetting.Value.PaymentExpired)
                {
                    status = GmoStatusType.TimeoutError.Id;
                }
                else
                {
                    try
                    {
                        // IgnoreErrorAlert is raised only around the payment call and is reset in
                        // finally, so it is cleared even when the call throws.
                        IgnoreErrorAlert = true;
                        status = (string) await ExecuteLoadingAsync(
                            async () => { return await PostPayment(); },
                            ResourceUtils.GetResx(KeyResx.APP_MessageLoading1));
                    }
                    catch(GMOErrorException ex)
                    {
                        // ErrInfo is split on the separator, and the error counts as congestion if
                        // either congestion code appears anywhere in the parts. Any other
                        // GMOErrorException leaves status null.
                        var errInfo = ex.Error.ErrInfo.Split(Constants.ERROR_INFO_SEPARATOR, StringSplitOptions.None);
                        if(errInfo.Contains(Constants.CONGESTION_ERROR1) || errInfo.Contains(Constants.CONGESTION_ERROR2))
                        {
                            status = GmoStatusType.CongestionError.Id;
                        }
                    }
                    finally
                    {
                        IgnoreErrorAlert = false;
                    }
                }

                // A null status here comes from a non-congestion GMO error or a null result from
                // the loading call. Both are reported as OtherError.
                if(status == null)
                {
                    status = GmoStatusType.OtherError.Id;
                }

                await ExecTranCompleted(status);
            });
        }

        /// <summary>
        /// Starts from OtherError and upgrades it only if every step succeeds: token issued, order
        /// ID parsed as a positive number, then status polled.
        /// </summary>
        private async Task<string> PostPayment()
        {
            string token = null;
            long orderId = 0;
            string paymentStatus = GmoStatusType.OtherError.Id;
            var cardInfo = new CardInfo
            {
                cardNo = CardNumber.Value,
                expire = ExpirationDate.Value.Substring(3, 2) + ExpirationDate.Value.Substring(0, 2),
                holderName = CardHolder.Value,
                securityCode = SecurityCode.Value,
                tokenNumber = 1
            };
            TokenOutput tokenOutput = await _tokenApiService.GetToken(cardInfo);
            // A token is taken only when the first result code equals "000". Otherwise token stays
            // null and no payment request is made.
            if(tokenOutput != null && tokenOutput.resultCode[0] == "000")
            {
                token = tokenOutput.tokenObject.token[0];
            }

            if(token != null)
            {
                string url = UriHelper.GetUri(UriHelper.PAYMENT_EXECCARD);
                var value = await _paymentService.Payment<ExecTranOutput>(url, token);
                // A missing or non-numeric OrderID leaves orderId at 0, which skips status
                // polling.
                long.TryParse(value.OrderID, out orderId);
            }

            if(orderId > 0)
            {
                // Polls with the configured credit timeout. The order ID is stored only for an
                // order that was actually created.
                paymentStatus = await _paymentService.GetGmoStatus(orderId, 0, AppSettings.Instance.CreditTimeoutSecond);
                StatusService.LocalSetting.Value.OrderId = orderId.ToString();
            }
            return paymentStatus;
        }

        private async Task ExecTranCompleted(string status)
        {
            // A status matching none of the four ids leaves the page unchanged and shows nothing.
            if(status == GmoStatusType.OK.Id)
            {
                await NavigationService.NavigateAsync<PaymentCompletePageViewModel>();
            }
            else if(status == GmoStatusType.TimeoutError.Id)
            {
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(KeyResx.APP_ErrorTitle5),
                    ResourceUtils.GetResx(KeyResx.SERVER_ErrorPayment1),
                    ResourceUtils.GetResx(KeyResx.APP_ButtonToDisplayFee));
                await NavigateFeeDisplay();
            }
            else if(status == GmoStatusType.CongestionError.Id)
            {
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(KeyResx.APP_ErrorTitle4),
                    ResourceUtils.GetResx(KeyResx.SERVER_ErrorGmo),
                    ResourceUtils.GetResx(KeyResx.COMMON_ButtonClose));
                // Congestion goes to payment-method selection rather than the fee display.
                await NavigateSelectPayment();
            }
            else if(status == GmoStatusType.OtherError.Id)
            {
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(KeyResx.APP_ErrorTitle4),
                    ResourceUtils.GetResx(KeyResx.SERVER_ErrorPayment2),
                    ResourceUtils.GetResx(KeyResx.APP_ButtonToDisplayFee));
                await NavigateFeeDisplay();
            }
        }

        /// <summary>
        /// Reloads the parking fee for the stored in/out key before showing the fee page. A null or
        /// non-ParkingFeeViewModelV4 result falls through to the top-level error. An exception from
        /// the load propagates after the flag is reset.
        /// </summary>
        private async Task NavigateFeeDisplay()
        {
            IgnoreErrorAlert = true;
            try
            {
                ParkingFeeViewModelV4 fee = await ExecuteLoadingAsync(
                    async () => await _paymentService.ParkingFee(StatusService.LocalSetting.Value.InoutKey)
                ) as ParkingFeeViewModelV4;
                if(fee != null)
                {
                    StatusService.LocalSetting.Value.ParkingFeeModel = fee;
                    // Any existing fee page is removed before the new one is pushed. The stack is
                    // then trimmed back toward VehicleConfirmationPageViewModel, leaving a single
                    // fee page.
                    INavigationUtils.RemoveTargetViewModelPage<FeeDisplayPageViewModel>();
                    await NavigationService.NavigateAsync<FeeDisplayPageViewModel>();
                    INavigationUtils.RemovePagesUntilPreviousTargetViewModel<VehicleConfirmationPageViewModel>();
                    return;
                }
            }
            finally
            {
                IgnoreErrorAlert = false;
            }
            // Reached only when no usable fee model was returned.
            await ShowToTopError(MentenanceErrorType.AppServerError.GetMessage());
        }
        private async Task NavigateSelectPayment()
        {
            // Removes an existing selection page, pushes a fresh one, then trims pages back toward
            // FeeDisplayPageViewModel.
            INavigationUtils.RemoveTargetViewModelPage<SelectPaymentPageViewModel>();
            await NavigationService.NavigateAsync<SelectPaymentPageViewModel>();
            INavigationUtils.RemovePagesUntilPreviousTargetViewModel<FeeDisplayPageViewModel>();
        }
    }
}
