/*
 * Lets the user pay with a stored member card or move on to entering a new card. The stored-card
 * path searches registered cards, asks the user to confirm the first one by its last four digits,
 * and saves its sequence number to local settings. It then charges that card through a member
 * payment and polls the GMO status of the resulting order. ExecTranCompleted turns the status into
 * the completion page, back navigation on congestion, or a return to the fee display.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Prism.Navigation;
using Prism.Services;
using BelriTro.Services;
using BelriTro.Models;
using BelriTro.Helpers;
using BelriTro.Common;
using BelriTro.Services.GMOPGLib.Outputs;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.ViewModels
{
    public class CreditCardSelectionPageViewModel : ApiViewModelBase
    {
        private readonly IPaymentService _paymentService;

        public AsyncReactiveCommand MyCardCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand InputCardCommand { get; } = new AsyncReactiveCommand();

        public CreditCardSelectionPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService,
            IPaymentService paymentService)
            : base(navigationService, pageDialogService, apiService)
        {
            _paymentService = paymentService;

            MyCardCommand.Subscribe(async () =>
            {
                await SearchCommandImpl();
            });

            // Only navigates; the input page performs its own token-based payment.
            InputCardCommand.Subscribe(async () =>
            {
                await NavigationService.NavigateAsync<CreditCardInformationInputPageViewModel>();
            });
        }

        protected async Task SearchCommandImpl()
        {
            string status = null;
            // An expired payment window skips the card search entirely and goes straight to the
            // timeout handling.
            if(StatusService.LocalSetting.Value.PaymentExpired)
            {
                status = GmoStatusType.TimeoutError.Id;
                await ExecTranCompleted(status);
            }
            else
            {
                try
                {
                    // The search runs through RequestAsync. A null or empty result reaches the
                    // else branch below.
                    var outputResult = await RequestAsync(async () => { return await SearchAction(); });
                    if(outputResult is SearchCardViewModel outputCard && outputCard.Results != null && outputCard.Results.Length > 0)
                    {
                        int index = 0;
                        // Only the first card is offered. For a CardNo of "************1234" the
                        // dialog shows "1234". CardNo must have at least four characters, or
                        // Substring throws.
                        string cardNo = outputCard.Results[index].CardNo.Substring(outputCard.Results[index].CardNo.Length - 4);
                        if(await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx(KeyResx.CreditCardSelection_ConfirmationMessage1, cardNo),
                            ResourceUtils.GetResx(KeyResx.COMMON_ButtonYes), ResourceUtils.GetResx(KeyResx.COMMON_ButtonNo)))
                        {
                            // CardSeq is saved to local settings before the payment because
                            // PostPayment reads it from there rather than taking a parameter.
                            StatusService.LocalSetting.Value.CardSeq = outputCard.Results[index].CardSeq;
                            try
                            {
                                // The flag covers only the payment call and is cleared in finally
                                // even if it throws.
                                IgnoreErrorAlert = true;
                                status = (string) await ExecuteLoadingAsync(
                                    async () => { return await PostPayment(); },
                                    ResourceUtils.GetResx(KeyResx.APP_MessageLoading1));
                            }
                            catch(GMOErrorException ex)
                            {
                                // The error is congestion if either congestion code is among the
                                // separator-split parts of ErrInfo. Other GMO errors leave status
                                // null.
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

                            // A null status here comes from a non-congestion GMO error or a null
                            // result from the loading call. Both are treated as OtherError.
                            if(status == null)
                            {
                                status = GmoStatusType.OtherError.Id;
                            }

                            await ExecTranCompleted(status);
                        }
                    }
                    else if(Exception.Value == null)
                    {
                        // The "no registered card" warning appears only when the base Exception
                        // property is null, so a failed search does not also show it.
                        await PageDialogService.DisplayAlertAsync("",
                            ResourceUtils.GetResx(KeyResx.CreditCardSelection_WarningMessage1),
                            ResourceUtils.GetResx(KeyResx.COMMON_ButtonClose));
                    }
                }
                catch(GMOErrorException ex)
                {
                    // Catches GMO errors outside the payment call, for example from the search or
                    // from the follow-up handling, logs them, and shows a generic error.
                    Logger.Log(ex.ToString(), Category.Exception);
                    ShowError(ResourceUtils.GetResx(KeyResx.SERVER_ErrorOther1), ResourceUtils.GetResx(KeyResx.APP_ErrorTitle6));
                }
            }
        }
        protected async Task<SearchCardViewModel> SearchAction()
        {
            // Any null from the service is passed on unchanged as null.
            SearchCardViewModel result = await _paymentService.SearchCard();

            if(result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Charges the stored card by its sequence number; unlike the new-card page, no token step
        /// is involved. Returns OtherError unless a positive order ID comes back.
        /// </summary>
        private async Task<string> PostPayment()
        {
            long orderId = 0;
            string paymentStatus  = GmoStatusType.OtherError.Id;
            string cardSeq = StatusService.LocalSetting.Value.CardSeq;
            var value = await _paymentService.MemberPayment(cardSeq);
            // A missing or non-numeric OrderID leaves orderId at 0, so no status is polled and
            // OtherError is returned.
            long.TryParse(value.OrderID, out orderId);
            if(orderId > 0)
            {
                // The order ID is stored only after a real order was created.
                paymentStatus = await _paymentService.GetGmoStatus(orderId, 0, AppSettings.Instance.CreditTimeoutSecond);
                StatusService.LocalSetting.Value.OrderId = orderId.ToString();
            }
            return paymentStatus;
        }

        private async Task ExecTranCompleted(string status)
        {
            // A status matching none of the four ids shows nothing and stays on this page.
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
                // On congestion this page simply goes back one step instead of rebuilding the
                // stack.
                await NavigationService.GoBackAsync();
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
        /// Reloads the parking fee for the stored in/out key. A null or non-ParkingFeeViewModelV4
        /// result falls through to the top-level error, and exceptions propagate after the flag is
        /// reset.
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
                    // The old fee page is removed before navigating so only one remains. The stack
                    // is then trimmed back toward VehicleConfirmationPageViewModel.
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
    }
}
