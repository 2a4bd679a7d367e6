/*
 * Backs the payment-complete screen. The constructor sets fixed label texts and wires the receipt
 * button. OnNavigatedTo fills the parking name, fee, unpaid fee, total and tax rate from the local
 * settings held by StatusService. Navigation parameters decide whether the detail block and the
 * send-receipt button are visible. The receipt command always opens the send-receipt page for a
 * user who is not logged in, but for a logged-in user only after the account lookup yields the
 * boolean true.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    public class PaymentCompletePageViewModel : ApiViewModelBase
    {
        public ReactivePropertySlim<string> Label { get; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> Description { get; } = new ReactivePropertySlim<string>();
        /// <summary>
        /// Starts true, so the detail stays visible unless the page is opened with checkedout set
        /// to true.
        /// </summary>
        public ReactivePropertySlim<bool> ShowDetail { get; } = new ReactivePropertySlim<bool>(true);

        /// <summary>
        /// Starts false, and OnNavigatedTo sets it on every navigation to this page.
        /// </summary>
        public ReactivePropertySlim<bool> ShowSendReceiptButton { get; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<string> ParkingName { get; } = new ReactivePropertySlim<string>("");
        public ReactivePropertySlim<ParkingFeeViewModelV4> ParkingFee { get; } = new ReactivePropertySlim<ParkingFeeViewModelV4>();
        public ReactivePropertySlim<double> UnpaidFee { get; } = new ReactivePropertySlim<double>(0);
        public ReactivePropertySlim<double> TotalFee { get; } = new ReactivePropertySlim<double>(0);
        public ReactivePropertySlim<string> ApplicableTaxRate { get; } = new ReactivePropertySlim<string>();

        public AsyncReactiveCommand ReceiptCommand { get; } = new AsyncReactiveCommand();

        public PaymentCompletePageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IAccountService accountService,
            IApiService apiService,
            Prism.Events.IEventAggregator eventAggregator)
            : base(navigationService, pageDialogService, apiService)
        {

            this.Label.Value = Helpers.ResourceUtils.GetResx("PaymentComplete_Label2");
            Description.Value = Helpers.ResourceUtils.GetResx("PaymentComplete_Description1");

            ReceiptCommand.Subscribe(async () =>
            {
                //領収書送信選択ボタン押下時
                if (StatusService.AfterLogin.Value)
                {
                    //ログイン済みの場合、領収書送信先メールアドレス存在チェック
                    var mailaddr = await RequestAsync(async () => await accountService.RetrieveAccountInfo());
                    // Navigation happens only when the wrapped call returned the boolean true. Any
                    // other result leaves the user on this page.
                    if (mailaddr is bool check && check)
                    {
                        await NavigateSendReceiptPage();
                    }
                }
                else
                {
                    //未ログイン時の場合　不要になった会員ID/PW入力
                    await NavigateSendReceiptPage();
                }
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the checkedout key, ShowDetail keeps its earlier value.
            if (parameters.ContainsKey("checkedout"))
            {
                ShowDetail.Value = !parameters.GetValue<bool>("checkedout");
            }
            // A missing isPaymentFree key counts as a paid checkout, so the receipt button is
            // shown. A value of true hides it.
            if (parameters.ContainsKey("isPaymentFree"))
            {
                ShowSendReceiptButton.Value = !parameters.GetValue<bool>("isPaymentFree");
            }
            else
            {
                ShowSendReceiptButton.Value = true;
            }

            ParkingName.Value = StatusService.LocalSetting.Value.ParkingModel.Name;
            ParkingFee.Value = StatusService.LocalSetting.Value.ParkingFeeModel;
            // UnpaidFee is set before the total below is computed from it. For example, a parking
            // fee of 500 and an unpaid fee of 200 give a TotalFee of 700.
            UnpaidFee.Value = StatusService.LocalSetting.Value.UnpaidInfo.GetUnpaidFee();

            //請求駐車料金は決済自体に現在の未収料金が含まれているため、
            //決済完了後の画面に表示する請求駐車料金はある時点での駐車料金と未収料金を足したものにしておく
            TotalFee.Value = ParkingFee.Value.ParkingFee + UnpaidFee.Value;

            ApplicableTaxRate.Value = StatusService.LocalSetting.Value.ParkingInfoModel.ApplicableTaxRateString;

            // The base implementation runs only after all display values are filled.
            base.OnNavigatedTo(parameters);
        }

        private async Task NavigateSendReceiptPage()
        {
            await NavigationService.NavigateAsync<ViewModels.SendReceiptPageViewModel>();
        }

    }
}
