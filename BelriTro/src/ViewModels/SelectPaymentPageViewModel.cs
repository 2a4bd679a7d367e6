/*
 * Offers the payment methods. Three commands ask for confirmation and then run a two-dimensional
 * code payment through CommonPaymentImpl, each with its own output type; the credit card command
 * only navigates by login state. CommonPaymentImpl turns each outcome into a status id.
 * PostPayment starts the payment, opens the returned URL outside the app and waits for the
 * server's status. ExecTranCompleted maps the status to a page or an alert, and timeout and other
 * errors end in NavigateFeeDisplay, which reloads the parking fee and goes back.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTro.Services.GMOPGLib.Outputs;
using System.Threading.Tasks;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class SelectPaymentPageViewModel : ApiViewModelBase
    {
        private readonly IPaymentService _paymentService;

        public AsyncReactiveCommand PayPayCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand LinePayCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand MerPayCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand CreditCardCommand { get; } = new AsyncReactiveCommand();

        public SelectPaymentPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService
            , IPaymentService paymentService)
            : base(navigationService, pageDialogService, apiService)
        {
            _paymentService = paymentService;

            // Only PayPayCommand passes its own timeout; the other two pass none, so PostPayment
            // falls back to PaymentTimeoutMinute.
            PayPayCommand.Subscribe(async () =>
            {
                if (!await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ConfirmationTitle1)),
                    ResourceUtils.GetResx(nameof(AppResource.SelectPayment_ConfirmationMessage3)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonYes)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonNo))))
                {
                    return;
                }
                // PayPay 二次元コード連携
                var uri = UriHelper.GetUri(UriHelper.PAYMENT_EXECPAYPAY);
                var timeout = AppSettings.Instance.PayPayTimeoutMinute;
                await CommonPaymentImpl<ExecTranPaypayOutput>(uri, timeout);
            });
            LinePayCommand.Subscribe(async () =>
            {
                if (!await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ConfirmationTitle1)),
                    ResourceUtils.GetResx(nameof(AppResource.SelectPayment_ConfirmationMessage1)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonYes)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonNo))))
                {
                    return;
                }
                // LINE Pay 二次元コード連携
                var uri = UriHelper.GetUri(UriHelper.PAYMENT_EXECLINE);
                await CommonPaymentImpl<ExecTranLinepayOutput>(uri);
            });
            MerPayCommand.Subscribe(async () =>
            {
                if (!await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ConfirmationTitle1)),
                    ResourceUtils.GetResx(nameof(AppResource.SelectPayment_ConfirmationMessage2)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonYes)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonNo))))
                {
                    return;
                }
                // メルペイ 二次元コード連携
                var uri = UriHelper.GetUri(UriHelper.PAYMENT_EXECMERPAY);
                await CommonPaymentImpl<ExecTranMerpayOutput>(uri);
            });
            // After login the card selection page is used, otherwise the card input page.
            CreditCardCommand.Subscribe(async () =>
            {
                if (StatusService.AfterLogin.Value)
                {
                    await NavigationService.NavigateAsync<CreditCardSelectionPageViewModel>();
                }
                else
                {
                    await NavigationService.NavigateAsync<CreditCardInformationInputPageViewModel>();
                }
            });
        }

        /// <summary>
        /// An expired payment skips the server call entirely and is treated as a timeout.
        /// IgnoreErrorAlert stays true only around the payment call, and finally resets it even
        /// when the call throws.
        /// </summary>
        private async Task CommonPaymentImpl<TResult>(string uri, int timeout = 0) where TResult : class
        {
            string status = null;
            if (StatusService.LocalSetting.Value.PaymentExpired)
            {
                status = GmoStatusType.TimeoutError.Id;
            }
            else
            {
                try
                {
                    IgnoreErrorAlert = true;
                    status = (string)await ExecuteLoadingAsync(async () => await PostPayment<TResult>(uri, timeout)
                        , ResourceUtils.GetResx(nameof(AppResource.APP_MessageLoading1))
                        );
                }
                catch (GMOErrorException ex)
                {
                    // ErrInfo may hold several codes joined by ERROR_INFO_SEPARATOR. If any piece
                    // equals either congestion code the status becomes CongestionError; otherwise
                    // it stays null and later becomes OtherError.
                    var errs = ex.Error.ErrInfo.Split(Constants.ERROR_INFO_SEPARATOR, StringSplitOptions.None);
                    if (Array.Exists(errs, x => x == Constants.CONGESTION_ERROR1) ||
                        Array.Exists(errs, x => x == Constants.CONGESTION_ERROR2))
                    {
                        status = GmoStatusType.CongestionError.Id;
                    }
                }
                finally
                {
                    IgnoreErrorAlert = false;
                }
            }
            // GMO決済エラー処理
            status ??= GmoStatusType.OtherError.Id;
            // status is never null here, because a null from the catch or from the loading helper
            // has just been turned into OtherError.
            await ExecTranCompleted(status);
        }

        /// <summary>
        /// Starts from orderId 0 and OtherError, so an unknown output type, an empty URL or an
        /// unparsable order id all return OtherError. For example, a timeout of 0 from
        /// LinePayCommand becomes PaymentTimeoutMinute, and a PayPay timeout of 0 or less is
        /// replaced the same way.
        /// </summary>
        private async Task<string> PostPayment<TResult>(string uri, int timeout = 0) where TResult : class
        {
            long orderId = 0;
            var paymentStatus = GmoStatusType.OtherError.Id;
            var payUrl = "";
            timeout = timeout <= 0 ? AppSettings.Instance.PaymentTimeoutMinute : timeout;
            var outputs = await _paymentService.Payment<TResult>(uri);
            if (outputs is ExecTranLinepayOutput line)
            {
                // TryParse leaves orderId at 0 on failure, which later skips the status poll.
                long.TryParse(line.OrderID, out orderId);
                payUrl = line.StartURL;
            }
            else if (outputs is ExecTranMerpayOutput merpay)
            {
                long.TryParse(merpay.OrderID, out orderId);
                payUrl = merpay.StartURL;
            }
            else if (outputs is ExecTranPaypayOutput paypay)
            {
                long.TryParse(paypay.OrderID, out orderId);
                // The PayPay start URL needs the access id and token appended as a query string,
                // while the other two outputs give a ready URL.
                var queryParams = new GMOPaymentParameterModel
                {
                    AccessID = paypay.AccessID,
                    Token = paypay.Token
                }.ToQueryString();
                payUrl = paypay.StartURL + queryParams;
            }
            if (!string.IsNullOrEmpty(payUrl))
            {
                // The launch is queued on the main thread and not awaited, so status polling
                // starts at once while the external app opens. If no app accepts the URL, the
                // store link is opened instead.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // 二次元ｺｰﾄﾞ読み取り時には外部アプリケーションを使用したURL起動
                    if (!await Launcher.TryOpenAsync(payUrl))
                    {
                        await Launcher.TryOpenAsync(UriHelper.GetStoreUri());
                    }
                });
                // サーバで処理状況が返却されるまで待つ
                if (orderId > 0)
                {
                    // The order id is saved only after the poll returns, whatever status came
                    // back.
                    paymentStatus = await _paymentService.GetGmoStatus(orderId, timeout);
                    // 決済後の遷移先で使うためローカルストレージに注文番号を格納しておく
                    StatusService.LocalSetting.Value.OrderId = orderId.ToString();
                }
            }
            return paymentStatus;
        }

        /// <summary>
        /// Only the four known status ids are handled; any other id shows nothing and leaves the
        /// user on this page. Congestion only shows an alert and stays here, while timeout and
        /// other errors go on to the fee display.
        /// </summary>
        private async Task ExecTranCompleted(string status)
        {
            if (GmoStatusType.OK.Id == status)
            {
                await NavigationService.NavigateAsync<PaymentCompletePageViewModel>();
            }
            else if (GmoStatusType.TimeoutError.Id == status)
            {
                // 有効期限切れメッセージ
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(nameof(AppResource.APP_ErrorTitle5)),
                    ResourceUtils.GetResx(nameof(AppResource.SERVER_ErrorPayment1)),
                    ResourceUtils.GetResx(nameof(AppResource.APP_ButtonToDisplayFee)));
                // 料金照会画面に遷移
                await NavigateFeeDisplay();
            }
            else if (GmoStatusType.CongestionError.Id == status)
            {
                // 決済混雑時
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(nameof(AppResource.APP_ErrorTitle4)),
                    ResourceUtils.GetResx(nameof(AppResource.SERVER_ErrorGmo)),
                    ResourceUtils.GetResx(nameof(AppResource.COMMON_ButtonClose)));
            }
            else if (GmoStatusType.OtherError.Id == status)
            {
                // 決済エラー時
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx(nameof(AppResource.APP_ErrorTitle4)),
                    ResourceUtils.GetResx(nameof(AppResource.SERVER_ErrorPayment2)),
                    ResourceUtils.GetResx(nameof(AppResource.APP_ButtonToDisplayFee)));
                // 料金照会画面に遷移
                await NavigateFeeDisplay();
            }
        }

        /// <summary>
        /// IgnoreErrorAlert is held true for the fee request and reset in finally, which also runs
        /// on the early return. Only a ParkingFeeViewModelV4 result counts: it is stored, the
        /// payment timer is started and the page goes back. Any other result, including null, falls
        /// through to the top-level error.
        /// </summary>
        private async Task NavigateFeeDisplay()
        {
            IgnoreErrorAlert = true;
            try
            {
                var result = await ExecuteLoadingAsync(async () =>
                    await _paymentService.ParkingFee(StatusService.LocalSetting.Value.InoutKey), "");
                if (result is BelriTroApiModels.Models.ViewModels.ParkingFeeViewModelV4 fee)
                {
                    StatusService.LocalSetting.Value.ParkingFeeModel = fee;
                    _paymentService.StartPaymentTimer();
                    await NavigationService.GoBackAsync();
                    return;
                }
            }
            finally
            {
                IgnoreErrorAlert = false;
            }
            // 画面遷移に必要な料金照会処理に失敗した場合のエラー
            await ShowToTopError(MentenanceErrorType.AppServerError.GetMessage());
        }
    }
}
