/*
 * Runs the settlement steps for a parked vehicle against the backend API: fetching the fee,
 * fetching unpaid data, paying by token or with a saved card, polling an order's GMO status,
 * managing saved cards, timing the payable window and issuing a receipt. State is shared through
 * the status service. The payment calls and the receipt read the parking, fee, unpaid and
 * parking-info models and the order id from its local setting, while the window timer lives in its
 * PaymentTimer and the expiry flag in PaymentExpired. The fee result must exist before UnpaidData,
 * the payment calls or IssueReceipt can use it. Payments, card operations and the receipt are each
 * sent once, without retry.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services.GMOPGLib.Inputs;
using BelriTro.Services.GMOPGLib.Outputs;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    public class PaymentService : IPaymentService
    {
        readonly IApiService _apiService;
        readonly IStatusService _statusService;
        /// <summary>
        /// Used only to refresh the token when status polling meets an AuthenticationException.
        /// </summary>
        readonly IAccountService _accountService;
        readonly ILoggerService _loggerService;

        public PaymentService(IApiService apiService, IStatusService statusService, ILoggerService loggerService, IAccountService accountService)
        {
            _apiService = apiService;
            _statusService = statusService;
            _loggerService = loggerService;
            _accountService = accountService;
        }

        /// <summary>
        /// Despite the name, this is a POST that may also start checkout on the server; it is
        /// retried until complete.
        /// </summary>
        public async Task<ParkingFeeViewModelV4> ParkingFee(string inoutKey)
        {
            // The server receives only the parking id and the entry key. The fee, image key and
            // checkout details come back in the result.
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.PAYMENT_PARKINGFEEANDTRYCHECKOUT);
            var formParams = new BelriTroApiModels.Models.ReqestModels.ParkingFeeReqestModel()
            {
                ParkingId = parking.Id,
                Key = inoutKey
            };
            // Because the call is retried until complete, a repeated attempt sends the same
            // parking id and key.
            return await _apiService.PostRetryUntilComplete<BelriTroApiModels.Models.ReqestModels.ParkingFeeReqestModel, ParkingFeeViewModelV4>(uri, formParams);
        }

        /// <summary>
        /// The image key comes from the fee result, so ParkingFee must have run first.
        /// </summary>
        public async Task<UnpaidDataResponseModelV6> UnpaidData(InOutViewModel inOutView, ParkingFeeViewModelV4 parkingFee)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.PAYMENT_UNPAIDDATA);

            // The plate fields are copied from the entry as they stand, with CarNumber sent as
            // Number and no leading zeros trimmed.
            var formParams = new BelriTroApiModels.Models.ReqestModels.UnpaidReqestModelV7
            {
                ParkingId = parking.Id,
                Key = parkingFee.ImageKey,
                LicensePlate = new LicensePlateNonVaridReqestModel
                {
                    Place = inOutView.Place,
                    ClassNumber = inOutView.ClassNumber,
                    Kana = inOutView.Kana,
                    Number = inOutView.CarNumber
                }
            };

            return await _apiService.GetRetryUntilComplete<UnpaidReqestModelV7, UnpaidDataResponseModelV6>(uri, formParams);
        }

        /// <summary>
        /// Reads parking, fee and unpaid info from the local setting, so all three must be set
        /// before paying.
        /// </summary>
        public async Task<TResult> Payment<TResult>(string uri, string token = null)
            where TResult : class
        {
            // The URI is taken as given rather than built with UriHelper, so the caller chooses
            // both the endpoint and the result type TResult.
            var parking = _statusService.LocalSetting.Value.ParkingModel;
            var parkingFee = _statusService.LocalSetting.Value.ParkingFeeModel;
            var unpaidInfo = _statusService.LocalSetting.Value.UnpaidInfo;

            // The total adds the unpaid fee to the current fee: for example, 800 plus 300 unpaid
            // gives 1100. ServiceToll is sent as its own field and is not added. Token stays null
            // when no token is passed.
            var formParams = new PayOffAllRequestModelV5
            {
                ParkingId = parking.Id,
                ImageKey = parkingFee.ImageKey,
                TotalParkingFee = parkingFee.ParkingFee + unpaidInfo.GetUnpaidFee(),
                ServiceToll = parkingFee.ServiceToll,
                Token = token,
                UnpaidInfos = unpaidInfo.GetUnpaidModels(),
                CheckoutUpdateInfo = parkingFee.CheckoutUpdateInfo
            };
            return await _apiService.PostAsync<PayOffAllRequestModelV5, TResult>(uri, formParams);
        }

        /// <summary>
        /// Polls every 5 seconds until the status is OK or OtherError, or until the timer cancels;
        /// a timeout is reported as OtherError.
        /// </summary>
        public async Task<string> GetGmoStatus(long orderId, int timeoutMinute, int timeoutSecond = 0)
        {
            string status = null;
            var uri = UriHelper.GetUri(UriHelper.PAYMENT_GETGMOSTATUS);
            var param = new GmoStatusRequestModel()
            {
                OrderId = orderId
            };

            // The timer runs for timeoutMinute minutes plus timeoutSecond seconds. With 1 and 0
            // and quick responses, the 5-second delay allows about twelve polls before the
            // cancellation is seen.
            var timeoutTimer = new DeviceTimer(timeoutMinute, timeoutSecond);
            using (var tokenSource = new CancellationTokenSource())
            {
                // The timer only cancels the token; the loop sees it at the next
                // ThrowIfCancellationRequested, so a running request and delay still finish first.
                timeoutTimer.TimeOutEvent += (args) =>
                {
                    tokenSource?.Cancel();
                };
                timeoutTimer.Start();

                while (true)
                {
                    try
                    {
                        tokenSource.Token.ThrowIfCancellationRequested();
                        status = await _apiService.GetAsync<GmoStatusRequestModel, string>(uri, param);
                        // Any other status, including null, is not final, so the loop waits and
                        // polls again. The method therefore returns only the OK or OtherError id.
                        if (status == GmoStatusType.OK.Id || status == GmoStatusType.OtherError.Id)
                        {
                            break;
                        }
                    }
                    catch(AuthenticationException)
                    {
                        try
                        {
                            // A failed refresh is swallowed, so polling goes on after the usual
                            // delay.
                            await _accountService.RefreshToken();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (TaskCanceledException e)
                    {
                        // TaskCanceledException derives from OperationCanceledException, so this
                        // clause must come first. A cancelled request is logged and polled again,
                        // and only the cancellation thrown by the token check reaches the next
                        // clause and ends polling.
                        _loggerService.Log($"GMO Error: {DateTime.Now}");
                        _loggerService.Log($"TaskCanceledException: {e}");
                    }
                    catch (OperationCanceledException e)
                    {
                        status = GmoStatusType.OtherError.Id;
                        _loggerService.Log($"GetGmoStatus Timeout: {DateTime.Now}");
                        _loggerService.Log($"OperationCanceledException: {e}");
                        break;
                    }
                    catch (Exception e)
                    {
                        // Any other failure, such as a network error, is logged and polled again
                        // after the delay.
                        _loggerService.Log($"GetGmoStatus Error !: {e}");
                    }
                    _loggerService.Log($"GetGmoStatus Sleep !: {DateTime.Now}");
                    await Task.Delay(5 * 1000);
                }
                // The loop ends only through a break, so the timer is stopped on every exit,
                // including the timeout, before the token source is disposed.
                timeoutTimer.Stop();
                return status;
            }
        }

        public async Task<SaveCardOutput> SaveMemberCard(string token)
        {
            var uri = UriHelper.GetUri(UriHelper.PAYMENT_SAVEMEMBERCARD);
            var formParams = new GmoCardReqestModel()
            {
                Token = token
            };
            // A single POST without retry, whose server result is returned as SaveCardOutput.
            return await _apiService.PostAsync<GmoCardReqestModel, SaveCardOutput>(uri, formParams);
        }

        public async Task<SearchCardViewModel> SearchCard()
        {
            var uri = UriHelper.GetUri(UriHelper.PAYMENT_SEARCHCARD);
            
            // A POST with no request body, and the saved cards come back in the view model.
            return await _apiService.PostAsync<SearchCardViewModel>(uri);
        }

        public async Task<bool?> DeleteCard(string cardSeq)
        {
            var uri = UriHelper.GetUri(UriHelper.PAYMENT_DELETECARD);

            var formParams = new DeleteCardInput()
            {
                CardSeq = cardSeq
            };

            // Any non-null response counts as deleted; false covers a null response, so null is
            // never returned.
            var response= await _apiService.DeleteAsync<DeleteCardInput, DeleteCardOutput>(uri, formParams);
            if (response != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pays with a saved card; the total is built the same way as in Payment.
        /// </summary>
        public async Task<ExecTranOutput> MemberPayment(string cardSeq)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;
            var parkingFee = _statusService.LocalSetting.Value.ParkingFeeModel;
            var unpaidInfo = _statusService.LocalSetting.Value.UnpaidInfo;

            // The endpoint is fixed here, and the card is named by cardSeq instead of a token.
            var uri = UriHelper.GetUri(UriHelper.PAYMENT_EXECMEMBER);

            var formParams = new GmoMemberPayoffReqestModelV5
            {
                ParkingId = parking.Id,
                ImageKey = parkingFee.ImageKey,
                TotalParkingFee = parkingFee.ParkingFee + unpaidInfo.GetUnpaidFee(),
                ServiceToll = parkingFee.ServiceToll,
                UnpaidInfos = unpaidInfo.GetUnpaidModels(),
                CardSeq = cardSeq,
                CheckoutUpdateInfo = parkingFee.CheckoutUpdateInfo
            };
            return await _apiService.PostAsync<GmoMemberPayoffReqestModelV5, ExecTranOutput>(uri, formParams);
        }

        /// <summary>
        /// Restarts the payable window: clears the expired flag and reuses the existing timer, so
        /// the handler is attached only once.
        /// </summary>
        public void StartPaymentTimer()
        {
            _loggerService.Log($"Start Timer: {DateTime.Now}");
            // The flag is cleared before the timer starts again, so an expiry left from an earlier
            // window is not seen during the new one.
            _statusService.LocalSetting.Value.PaymentExpired = false;
            _statusService.PaymentTimer?.Stop();
            // PayableMinute is read only when the timer is first created, so a reused timer keeps
            // the duration it was built with.
            if (_statusService.PaymentTimer == null)
            {
                // The window lasts AppSettings.Instance.PayableMinute minutes and zero seconds.
                _statusService.PaymentTimer = new DeviceTimer(AppSettings.Instance.PayableMinute, 0);
                _statusService.PaymentTimer.TimeOutEvent += OnTimerInvoked;
            }
            _statusService.PaymentTimer.Start();
        }

        void OnTimerInvoked(EventArgs e)
        {
            _loggerService.Log($"Payment Timeout !: {DateTime.Now}");
            // Only sets the flag; callers must check PaymentExpired before paying.
            _statusService.LocalSetting.Value.PaymentExpired = true;
        }


        /// <summary>
        /// 領収書発行
        /// </summary>
        public async Task<bool> IssueReceipt(double totalFee, string email)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;
            var parkingFee = _statusService.LocalSetting.Value.ParkingFeeModel;
            var parkingInfo = _statusService.LocalSetting.Value.ParkingInfoModel;

            var uri = UriHelper.GetUri(UriHelper.PAYMENT_ISSUERECEIPT);

            // The fee model supplies the entry and checkout times, formatted with
            // Constants.DATE_JSON_FORMAT, along with the plate number and image key. The
            // parking-info model supplies the invoice name, issuer, registration number and
            // tax-rate text. Amount casts totalFee to int, which drops the fraction, so 1100.9
            // becomes 1100.
            var formParams = new IssueReceiptReqestModel
            {
                ParkingId = parking.Id,
                OrderID = _statusService.LocalSetting.Value.OrderId,
                ReceiptParkingName = parkingInfo.NameForInvoice,
                EntrantTime = parkingFee.EntrantTime.ToString(Constants.DATE_JSON_FORMAT),
                SettlementTime = parkingFee.CheckoutTime.ToString(Constants.DATE_JSON_FORMAT),
                Amount = (int)totalFee,
                RegistrationNumber = parkingInfo.QualifiedInvoiceRegistrationNumber,
                CarNumber = parkingFee.Number,
                BillingAddress = parkingInfo.QualifiedInvoiceIssuer,
                ApplicableTaxRateString = parkingInfo.ApplicableTaxRateString,
                MailAddress = email,
                ImageKey = parkingFee.ImageKey
            };

            // The raw HTTP response is asked for so that its status code can be checked.
            var response = await _apiService.PostAsync<IssueReceiptReqestModel, HttpResponseMessage>(uri, formParams);
            // A null response or a non-success status both give false.
            return response?.IsSuccessStatusCode ?? false;
        }
    }
}
