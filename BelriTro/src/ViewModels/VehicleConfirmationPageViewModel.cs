/*
 * Shows the confirmation step for one vehicle and decides where the user goes next. The image and
 * the in/out record come in through navigation parameters. PreviewCommand opens the image preview.
 * ConfirmationCommand handles the user's answer. On "Yes" it loads parking info; for a vehicle
 * without tickets it then loads the fee and unpaid records, stores everything in
 * StatusService.LocalSetting and opens the fee display page. On "No" it goes back.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class VehicleConfirmationPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// Used for both the fee lookup and the unpaid-record lookup.
        /// </summary>
        private readonly IPaymentService _parkingFeeService;
        private readonly IParkingService _parkingService;
        private readonly IInOutService _inOutService;



        /// <summary>
        /// The image string that is passed on to the preview page under the same "image" key it
        /// arrived with.
        /// </summary>
        public ReactivePropertySlim<string> ImageData { get; } = new ReactivePropertySlim<string>();
        /// <summary>
        /// Must be set before ConfirmationCommand runs, because both the command and
        /// GetParkingFeeAndUnpaidDataAction read its Key without a null check.
        /// </summary>
        public ReactivePropertySlim<BelriTroApiModels.Models.ViewModels.InOutViewModel> InOutView { get; } = new ReactivePropertySlim<BelriTroApiModels.Models.ViewModels.InOutViewModel>();


        /// <summary>
        /// The parameter is the user's answer and is compared as a string. Any value other than
        /// "Yes" or "No" does nothing.
        /// </summary>
        public AsyncReactiveCommand ConfirmationCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand PreviewCommand { get; } = new AsyncReactiveCommand();

        public VehicleConfirmationPageViewModel(INavigationService navigationService,
                                                IPageDialogService pageDialogService,
                                                IApiService apiService, 
                                                IPaymentService parkingFeeService,
                                                IParkingService parkingService,
                                                IInOutService inOutService)
            : base(navigationService, pageDialogService, apiService)
        {
            _parkingFeeService = parkingFeeService;
            _parkingService = parkingService;
            _inOutService = inOutService;
            PreviewCommand.Subscribe(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();

                parameters.Add("image", ImageData.Value);

                await NavigationService.NavigateAsync<ImagePreviewPageViewModel>(parameters);

            });

            ConfirmationCommand.Subscribe(async (param) => {

                // The null-conditional ToString makes a null parameter match neither branch
                // instead of throwing.
                if ("Yes".Equals(param?.ToString()) == true)
                {
                    // 料金、未払い情報取得
                    var inoutKey = this.InOutView.Value.Key;

                    var resultData = await this.ExecuteLoadingAsync(async () =>
                    {
                        var  parkingInfoResponse = await _parkingService.GetParkingInfo(InOutView.Value);
                        // Parking info is stored in shared settings before branching, because the
                        // product check further down reads it back from there.
                        StatusService.LocalSetting.Value.ParkingInfoModel  = parkingInfoResponse;

                        // A monthly ticket or a service-ticket-only car cannot pay here, so both
                        // return true and get the ticket-holder error below.
                        if (parkingInfoResponse.HasMonthlyParkingTicket || parkingInfoResponse.HasServiceTicket)
                        {
                            return true;
                        }
                        else
                        {
                            // This branch returns a tuple, not a bool, so the type of resultData
                            // tells the code below which branch ran.
                            return await GetParkingFeeAndUnpaidDataAction();
                        }

                    }, "");



                    // 成否確認
                    if ((resultData is bool && (bool)resultData == true))
                    {
                        // Only a monthly or service ticket holder reaches this error.
                        await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("SERVER_ErrorVehicle"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                    }
                    else if (resultData is ValueTuple<BelriTroApiModels.Models.ViewModels.ParkingFeeViewModelV4, UnpaidFeeModel> result
                        && result.Item1 is BelriTroApiModels.Models.ViewModels.ParkingFeeViewModelV4 parkingFee
                        && result.Item2 is UnpaidFeeModel unpaidFee)
                    {
                        // 料金表示画面へ遷移
                        bool isZenroRia = StatusService.LocalSetting.Value.ParkingInfoModel?.ProductId == (int)BelriTroApiModels.Models.ViewModels.ParkingInfoResponse.ProductType.EZ_PARK;
                   
                        // If ParkingInfoModel is null, the comparison of a null int with EZ_PARK
                        // is false, so the flag becomes false.
                        StatusService.IsZenroRia.Value = isZenroRia;


                // The key, fee and unpaid info are all written to shared settings before
                // navigating, so they are in place when the next page loads.
                StatusService.LocalSetting.Value.InoutKey = inoutKey;
                        StatusService.LocalSetting.Value.ParkingFeeModel = parkingFee;
                        StatusService.LocalSetting.Value.UnpaidInfo = unpaidFee;

                        // 決済開始のフラグを渡す
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("startPayment", true);

                        await NavigationService.NavigateAsync<FeeDisplayPageViewModel>(parameters);

                    }
                }
                else if ("No".Equals(param?.ToString()) == true)
                {

                    // No requests are made on "No"; the user just returns to the previous page.
                    await NavigationService.GoBackAsync();
                }
            });
        }

        /// <summary>
        /// Each property is filled only while it is still null, so coming back to this page, for
        /// example from the preview, keeps the first values.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (ImageData.Value == null)
            {
                ImageData.Value = parameters.GetValue<string>("image");
            }
            if (InOutView.Value == null)
            {
                InOutView.Value = parameters.GetValue<BelriTroApiModels.Models.ViewModels.InOutViewModel>("inOutView");
            }
        }
        /// <summary>
        /// The unpaid lookup takes the fee result as input, so the two calls run one after the
        /// other and the pair is returned as a tuple.
        /// </summary>
        public async Task<(BelriTroApiModels.Models.ViewModels.ParkingFeeViewModelV4, UnpaidFeeModel)> GetParkingFeeAndUnpaidDataAction()
        {
            var parkingFee = await _parkingFeeService.ParkingFee(InOutView.Value.Key);
            var unpaidResponse = await _parkingFeeService.UnpaidData(InOutView.Value, parkingFee);
            var unpaidDatas = unpaidResponse?.Results;

            List<UnpaidDataModel> unpaidDataList = null;

            // A null response, like one with no results, gives an empty list.
            if (unpaidDatas.IsNullOrEmpty() == false)
            {

                // takeCount is the smaller of the configured count and the number of records. For
                // example, with a count of 10 and 25 records, 10 are loaded with images and 15
                // without.
                var takeCount = AppSettings.Instance.VehicleListUpdateCount > unpaidDatas.Length
                ? unpaidDatas.Length
                : AppSettings.Instance.VehicleListUpdateCount;

                // The image fetches run concurrently. Task.WhenAll returns the results in input
                // order, so the list keeps the server's order.
                unpaidDataList = (await Task.WhenAll(unpaidDatas.Take(takeCount).Select(x =>
                {
                    return GetUnpaidDataModel(x);
                }))).ToList();

                if (unpaidDatas.Length > takeCount)
                {
                    // The records beyond takeCount are added with an empty image string and the
                    // flag true, and no image is fetched for them.
                    unpaidDatas.Skip(takeCount).Take(unpaidDatas.Length - takeCount).ToList().ForEach(x =>
                    {
                        unpaidDataList.Add(new UnpaidDataModel(x, "", true));
                    });

                }

            }
            else
            {
                unpaidDataList = new List<UnpaidDataModel>();

            }

            // Entries are keyed by each record's Id. A repeated Id makes ToDictionary throw
            // ArgumentException.
            return (parkingFee, new UnpaidFeeModel()
            {
                UnpaidDataList = unpaidDataList.ToDictionary(x => x.UnpaidData.Value.Id),
            });
        }

        public async Task<UnpaidDataModel> GetUnpaidDataModel(BelriTroApiModels.Models.ViewModels.UnpaidDataViewModelV6 unpaidView)
        {
            // The image is fetched by the plate's S3Key. A null result gives null image data.
            var image = await _inOutService.GetImageByUrl(unpaidView.LicensePlate.S3Key);

            return new UnpaidDataModel(unpaidView, image?.Data);

        }
    }
}
