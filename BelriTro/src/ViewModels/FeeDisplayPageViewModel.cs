/*
 * Runs the parking fee screen. It copies the stored fee and unpaid-balance data from
 * StatusService.LocalSetting into reactive properties that the page binds to, and derives display
 * flags from them. On arrival it may first post a scanned service-ticket code to the server. It
 * then refreshes the shown amounts and, for a zero total or an unpaid rental-car balance, moves to
 * another page. A ticket image picked from the photo library goes through a chain of decode
 * attempts until one yields a value. ReadCode, UpdateParkingFee and CheckFee run in that order
 * because each reads the stored state the previous step writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using SkiaSharp;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class FeeDisplayPageViewModel : ApiViewModelBase
    {
        /// <summary>
        /// Vertical start and end fractions passed to Trim for the narrower crop. Trim's own
        /// defaults, 0.01 and 0.99, keep almost the whole image.
        /// </summary>
        private const float TRIM_START = 0.3f;
        private const float TRIM_END = 0.7f;

        private readonly IPaymentService _paymentService;
        /// <summary>
        /// Decodes a barcode from encoded image bytes. GetBarcodeValue treats a null or empty
        /// result as a failed attempt and moves on to the next image variant.
        /// </summary>
        private IZxingService _zxingService;
        private IPhotoProcessingService _photoProcessingService;

        public ReadOnlyReactivePropertySlim<bool> UseServiceTicket { get; }
        public ReadOnlyReactivePropertySlim<bool> UnpaidVisible { get; }
        public ReadOnlyReactivePropertySlim<bool> UnpaidOnlyFlag { get; }

        public AsyncReactiveCommand ServiceTicketCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand SelectPaymentCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand UnpaidConfirmationCommand { get; } = new AsyncReactiveCommand();

        public ReactivePropertySlim<string> EntrantTime { get; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<string> UtilizationTime { get; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<double> ParkingFee { get; } = new ReactivePropertySlim<double>();
        public ReactivePropertySlim<bool> MaxTollFlag { get; } = new ReactivePropertySlim<bool>();
        public ReactivePropertySlim<int> NumberOfServiseTicket { get; } = new ReactivePropertySlim<int>();
        public ReactivePropertySlim<int> ServiceMinutes { get; } = new ReactivePropertySlim<int>();
        public ReactivePropertySlim<double> ServiceToll { get; } = new ReactivePropertySlim<double>();
        public ReactivePropertySlim<string> ServiceButtonText { get; } = new ReactivePropertySlim<string>();
        public ReactivePropertySlim<double> UnpaidFee { get; } = new ReactivePropertySlim<double>();
        public ReactivePropertySlim<double> TotalFee { get; } = new ReactivePropertySlim<double>();

        public FeeDisplayPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService, IPaymentService paymentService, IZxingService zxingService, IPhotoProcessingService photoProcessingService) : base(navigationService, pageDialogService, apiService)
        {
            _paymentService = paymentService;
            _zxingService = zxingService;
            _photoProcessingService = photoProcessingService;

            // True once the server reports at least one applied service ticket, for example a
            // count of 1. A count of 0 gives false.
            UseServiceTicket = NumberOfServiseTicket
                .Select(x => x > 0)
                .ToReadOnlyReactivePropertySlim();

            // Keeps the ticket button label in step with UseServiceTicket, so the text changes as
            // soon as the ticket count moves above or back to zero.
            UseServiceTicket.Subscribe(x => ServiceButtonText.Value = x ? ResourceUtils.GetResx("FeeDisplay_ButtonAfterScan") : ResourceUtils.GetResx("FeeDisplay_ButtonBeforeScan"));

            // Shows the unpaid section only for a positive unpaid amount; 0 hides it.
            UnpaidVisible = UnpaidFee
                .Select(x => x > 0)
                .ToReadOnlyReactivePropertySlim();

            // True when the parking fee itself is exactly 0. Any amount still due then comes only
            // from the unpaid balance.
            UnpaidOnlyFlag = ParkingFee
                .Select(x => x == 0)
                .ToReadOnlyReactivePropertySlim();

            // Starts the payment service's fee timer when the page model is built. RecalculateFee
            // and a successful ReadCode restart it later.
            paymentService.StartPaymentTimer();

            ServiceTicketCommand.Subscribe(async () =>
            {
                await PickServiceTicketImage();
            });

            SelectPaymentCommand.Subscribe(async () =>
            {
                // The check stops a double tap from pushing the page twice. It navigates only
                // while this page is still the last one on the stack.
                if (CanNavigate())
                {
                    await NavigationService.NavigateAsync<SelectPaymentPageViewModel>();
                }
            });

            UnpaidConfirmationCommand.Subscribe(async () =>
            {

                if (CanNavigate())
                {
                    await NavigationService.NavigateAsync<UnpaidConfirmationPageViewModel>();
                }
            });
        }

        /// <summary>
        /// The parameters choose the path. If fromScanPage is true, the code is first sent as a
        /// service ticket. If it is null or false, the page only refreshes from stored data and
        /// calls CheckFee with a null code. In both cases startPayment is passed on to decide the
        /// unpaid-confirmation jump.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (StatusService.IsZenroRia.Value)
            {
                SwitchTopBarColor(false);
            }

            var startPayment = parameters.GetValue<bool?>("startPayment"); //支払いに遷移するか
            var fromScanPage = parameters.GetValue<bool?>("fromScanPage"); //入庫の場合（サービス券スキャンで遷移してきた場合はNull）
            string code = parameters.GetValue<string>("code");

            bool showFee = true;

            //入庫サービス券スキャン
            if (fromScanPage == true)
            {
                // Without a code nothing is refreshed or checked, and the page keeps whatever
                // values it already shows.
                if (code == null)
                    return;
                showFee = await ReadCode(code, startPayment);
            }

            // ReadCode returns false after it has shown an error, and in some cases has already
            // gone back to the top page. The stale fee must then not be redisplayed or checked.
            if (!showFee)
                return;

            UpdateParkingFee();

            //料金表示
            await CheckFee(code, startPayment);
        }

        public bool HasUnpaidRentalCar()
        {
            // Returns false when no unpaid info is stored. Otherwise it returns true if any unpaid
            // entry is flagged as a rental car.
            var unpaidInfo = StatusService.LocalSetting.Value.UnpaidInfo;
            if (unpaidInfo == null)
                return false;

            return unpaidInfo.UnpaidDataList.Any(x => x.Value.UnpaidData.Value.RentalCarFlag);
        }

        /// <summary>
        /// ページ遷移できるか（プレス２重押し防止）
        /// </summary>
        /// <returns></returns>
        public bool CanNavigate()
        {
            // Compares the page name mapped from this view model type with the name of the page
            // currently on top.
            if (!(INavigationUtils.GetPageNameFromViewModelType(GetType()) == INavigationUtils.GetLastPageName()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 駐車料金を更新
        /// </summary>
        private void UpdateParkingFee()
        {
            // If no fee model is stored, the previous values stay on screen. The unpaid amount and
            // total are still recalculated below.
            var feeData = StatusService.LocalSetting.Value.ParkingFeeModel;

            if (feeData != null)
            {
                EntrantTime.Value = feeData.EntrantTime.ToString("yyyy/MM/dd HH:mm");
                UtilizationTime.Value = feeData.UtilizationTime;
                ParkingFee.Value = feeData.ParkingFee;
                MaxTollFlag.Value = feeData.MaxTollFlag;
                NumberOfServiseTicket.Value = feeData.NumberOfServiseTicket;
                ServiceMinutes.Value = feeData.ServiceMinutes;
                ServiceToll.Value = feeData.ServiceToll;
            }

            var unpaidInfo = StatusService.LocalSetting.Value.UnpaidInfo;
            UnpaidFee.Value = unpaidInfo.GetUnpaidFee();
            // The total is the parking fee plus the unpaid balance, for example 600 + 400 = 1000.
            // It is recomputed here, so it is correct only after this method has run.
            TotalFee.Value = ParkingFee.Value + UnpaidFee.Value;
        }

        /// <summary>
        /// サービス券情報取得/入庫処理
        /// </summary>
        /// <returns></returns>
        private async Task<ParkingFeeViewModelV4> PostServiceTicket(string code)
        {
            // The request ties the barcode to the current parking lot and in/out key. It also
            // sends the current unpaid amount so the server can work from the same balance the
            // screen shows.
            var parkingModel = StatusService.LocalSetting.Value.ParkingModel;
            var key = StatusService.LocalSetting.Value.InoutKey;
            var unpaidInfo = StatusService.LocalSetting.Value.UnpaidInfo;

            var reqestModel = new ServiceTicketReqestModelV4
            {
                ParkingId = parkingModel.Id,
                Key = key,
                Barcode = code,
                UnpaidMoney = unpaidInfo.GetUnpaidFee()
            };

            var uri = UriHelper.GetUri(UriHelper.PAYMENT_SERVICETICKET);

            // ExecuteLoadingAsync returns object, hence the cast. ReadCode treats a null result as
            // a failed call and inspects Exception.Value for the cause.
            var response = await ExecuteLoadingAsync(async () =>
            {
                return await ApiService.PostAsync<ServiceTicketReqestModelV4, ParkingFeeViewModelV4>(uri, reqestModel);
            });
            return (ParkingFeeViewModelV4)response;
        }

        /// <summary>
        /// 料金再計算
        /// </summary>
        /// <returns></returns>
        private async Task<bool> RecalculateFee()
        {
            // Asks the payment service for a fresh fee using the stored in/out key and stores the
            // new model. UpdateParkingFee can then display it.
            var response = await ExecuteLoadingAsync(async () =>
            {
                return await _paymentService.ParkingFee(StatusService.LocalSetting.Value.InoutKey);
            }) as ParkingFeeViewModelV4;

            if (response != null) //料金再計算成功
            {
                StatusService.LocalSetting.Value.ParkingFeeModel = response;
                _paymentService.StartPaymentTimer(); //駐車料金再連携を再開
                return true;
            }
            else //失敗(初めの画面に戻る)
            {
                // On failure the user gets the app-server error message and is sent back to the
                // top page with the stack cleared. Callers must stop when this returns false.
                await PageDialogService.DisplayAlertAsync("", MentenanceErrorType.AppServerError.GetMessage(), ResourceUtils.GetResx("COMMON_ButtonClose"));
                await GoBackTopWithNoStack();
                return false;
            }
        }

        protected async Task PickServiceTicketImage()
        {
            // Resolved from the application container at call time rather than injected.
            var mediaAuthService = (IMediaAuthService)PrismApplicationBase.Current.Container.Resolve(typeof(IMediaAuthService));

            var shootPicture = ResourceUtils.GetResx("App_MessageReadByCamera");
            var selectPicture = ResourceUtils.GetResx("COMMON_ItemPickPhoto");

            var buttonResult = await PageDialogService.DisplayActionSheetAsync(null,
                                                                                ResourceUtils.GetResx("COMMON_ButtonCancel"),
                                                                                null,
                                                                                shootPicture,
                                                                                selectPicture);

            // The labels are compared with the chosen button text. Cancel or dismissing the sheet
            // matches neither label, so nothing happens.
            if (shootPicture.Equals(buttonResult))
            {
                if (CanNavigate())
                {
                    await NavigationService.NavigateAsync<QRScanPageViewModel>();
                }
            }
            else if (selectPicture.Equals(buttonResult))
            {
                if (await mediaAuthService.CheckAndRequestReadStoragePermission())
                {
                    var file = await PickFile();

                    // Decoding can be slow, so it runs under the loading indicator.
                    var code = await ExecuteLoadingAsync(async () =>
                    {
                        return await GetBarcodeValue(file);
                    }) as string;

                    // A null code ends quietly, which is the result when no file was picked. An
                    // empty code means every decode attempt failed and the user is told the ticket
                    // could not be read.
                    if (code == null)
                        return;

                    if (code == "")
                    {
                        await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("APP_MessageServiceTicket2"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                        return;
                    }

                    // 入庫処理
                    if (!await ReadCode(code, false))
                        return;

                    // Repeats the OnNavigatedTo sequence for a picked image. startPayment is
                    // false, so CheckFee can only take its zero-total branch here.
                    UpdateParkingFee();

                    //料金表示
                    await CheckFee(code, false);
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("APP_ErrorTitle9"), ResourceUtils.GetResx("APP_ErrorMedia1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
            }
        }

        /// <summary>
        /// フォトから画像を取得
        /// </summary>
        /// <returns></returns>
        private async Task<MediaFile> PickFile()
        {
            // The media plugin must be initialized before a photo can be picked.
            await CrossMedia.Current.Initialize();

            // Full size, maximum quality and no metadata give the decoder the most detail to work
            // with.
            var mediaOptions = new PickMediaOptions()
            {
                PhotoSize = PhotoSize.Full,
                CompressionQuality = 100,
                SaveMetaData = false
            };
            return await CrossMedia.Current.PickPhotoAsync(mediaOptions);
        }

        /// <summary>
        /// サービス券のバーコード画像から値を取得（複数パターンでデコードしてみる）
        /// </summary>
        /// <param name="image"></param>
        public async Task<string> GetBarcodeValue(MediaFile image)
        {
            // Returns null when no image was picked, which PickServiceTicketImage treats as a
            // silent cancel.
            if (image == null)
                return null;

            string barcodeValue = "";

            using (var stream = image.GetStream())
            {

                // First attempt: decode the file bytes exactly as picked.
                var imageByte = await GetImageByte(stream);

                //元のまま
                barcodeValue = _zxingService.GetDecodedValue(imageByte);

                if (!string.IsNullOrEmpty(barcodeValue))
                {
                    return barcodeValue;
                }

                // The image is decoded once and reused by the crop, rotate and scale attempts.
                using var bitmap = SKBitmap.Decode(imageByte);

                //トリミング
                barcodeValue = await Trim(bitmap, TRIM_START, TRIM_END);

                if (!string.IsNullOrEmpty(barcodeValue))
                {
                    return barcodeValue;
                }

                //回転
                barcodeValue = await Rotate(bitmap);

                if (!string.IsNullOrEmpty(barcodeValue))
                {
                    return barcodeValue;
                }


                // The enlarge attempt runs only on Android. On other platforms the
                // rotated-and-cropped result is the last one tried.
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    //拡大
                    barcodeValue = await Scale(bitmap);

                    if (!string.IsNullOrEmpty(barcodeValue))
                    {
                        return barcodeValue;
                    }
                }
            }

            // When every attempt failed, this is the last attempt's result, which
            // PickServiceTicketImage treats as unreadable when it is empty.
            return barcodeValue;
        }

        /// <summary>
        /// バイナリ化
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private async Task<byte[]> GetImageByte(Stream stream)
        {
            // Sizes the buffer from stream.Length, so the stream must report its length. Both the
            // media file stream and the encoded-data stream are read this way.
            var imageData = new byte[stream.Length];
            await stream.ReadAsync(imageData, 0, (int)stream.Length);

            return imageData;
        }

        /// <summary>
        /// 画像をトリミングしてデコードして値を返す
        /// </summary>
        /// <param name="image"></param>
        private async Task<string> Trim(SKBitmap image, float verticalStart = 0.01f, float verticalEnd = 0.99f, float horizontalStart = 0.01f, float horizontalEnd = 0.99f)
        {
            // With the default fractions about 1% is cut from each edge. GetBarcodeValue and
            // Rotate pass TRIM_START and TRIM_END to narrow only the vertical range to 0.3–0.7.
            using var trimImage = new PhotoProcessingService().GetCroppedBitmap(image, verticalStart, verticalEnd, horizontalStart, horizontalEnd);
            return await GetDecodedValue(trimImage);
        }

        /// <summary>
        /// 画像を回転してデコードして値を返す
        /// </summary>
        /// <param name="bitmap"></param>
        private async Task<string> Rotate(SKBitmap bitmap)
        {
            // Tries the rotated image alone first, then the rotated image cropped to the
            // TRIM_START–TRIM_END band. Rotate therefore adds up to two decode attempts.
            using var rotatedImage = new PhotoProcessingService().GetRotatedBitmap(bitmap);

            //回転のみ
            var decodedValue = await GetDecodedValue(rotatedImage);

            if (!string.IsNullOrEmpty(decodedValue))
            {
                return decodedValue;
            }

            //回転＋トリミング
            decodedValue = await Trim(rotatedImage, TRIM_START, TRIM_END);

            return decodedValue;
        }

        /// <summary>
        /// 画像を拡大してデコードして値を返す
        /// </summary>
        /// <param name="image"></param>
        private async Task<string> Scale(SKBitmap image)
        {
            // Images larger than 1000 px in either dimension are not enlarged. For example,
            // 800×1200 returns an empty string at once, while 800×900 is scaled and decoded.
            if (image.Height > 1000 || image.Width > 1000)
            {
                return "";
            }

            using var zoomImage = new PhotoProcessingService().GetScaledBitmap(image);
            return await GetDecodedValue(zoomImage);
        }

        /// <summary>
        /// バーコードを読み取り値を返す
        /// </summary>
        /// <param name="image"></param>
        private async Task<string> GetDecodedValue(SKBitmap image)
        {
            // Re-encodes the processed bitmap as quality-100 JPEG bytes. The decoder then receives
            // the same kind of input as the unmodified file in GetBarcodeValue.
            using var imageData = image.Encode(SKEncodedImageFormat.Jpeg, 100);

            using (var stream = imageData.AsStream())
            {
                var imageByte = await GetImageByte(stream);

                return _zxingService.GetDecodedValue(imageByte);
            }
        }

        /// <summary>
        /// 入庫処理
        /// </summary>
        /// <param name="code"></param>
        /// <param name="startPayment"></param>
        private async Task<bool> ReadCode(string code, bool? startPayment)
        {

            //エラーのアラートはここで自分で処理するので抑制する
            IgnoreErrorAlert = true;
            // The finally block resets IgnoreErrorAlert on every exit path, so later API calls
            // show their error alerts again.
            try
            {
                var response = await PostServiceTicket(code);

                // A response counts as success even if the ticket was refused. In that case
                // ServiceErrorMessage carries the reason, and that text replaces the default
                // success message in the alert.
                if (response != null)
                {
                    //画面を更新して連続で読み取れるようにする
                    StatusService.LocalSetting.Value.ParkingFeeModel = new ParkingFeeViewModelV4
                    {
                        EntrantTime = response.EntrantTime,
                        CheckoutTime = response.CheckoutTime,
                        UtilizationTime = response.UtilizationTime,
                        ParkingFee = response.ParkingFee,
                        ImageKey = response.ImageKey,
                        Place = response.Place,
                        ClassNumber = response.ClassNumber,
                        Kana = response.Kana,
                        Number = response.Number,
                        DisplayNumber = response.DisplayNumber,
                        ServiceToll = response.ServiceToll,
                        MaxTollFlag = response.MaxTollFlag,
                        NumberOfServiseTicket = response.NumberOfServiseTicket,
                        ServiceMinutes = response.ServiceMinutes,
                        CheckoutFlag = response.CheckoutFlag,
                        CheckoutUpdateInfo = response.CheckoutUpdateInfo
                    };

                    // An empty ServiceErrorMessage means the ticket was accepted, and the standard
                    // success message is shown.
                    var message = string.IsNullOrEmpty(response.ServiceErrorMessage) ? ResourceUtils.GetResx("APP_MessageServiceTicket1") : response.ServiceErrorMessage;
                    await PageDialogService.DisplayAlertAsync("", message, ResourceUtils.GetResx("COMMON_ButtonClose"));

                    //使用期限・回数切れなどの場合だったらResponseは返ってるが、ServiceErrorMesssageがある

                    _paymentService.StartPaymentTimer(); //駐車料金再連携を再開

                    return true;
                }
                else  //エラー
                {
                    //どのようなエラーが出ているか
                    var serverErrorException = Exception.Value as ServerErrorException;
                    // A server error gets its own message. Status codes for which CheckToTopError
                    // returns true also send the user back to the top page with the stack cleared.
                    if (serverErrorException != null) //何かしらのサーバーエラー
                    {
                        var errorMessage = GetMessage(serverErrorException);

                        if (CheckToTopError(serverErrorException.HttpStatusCode)) //最初の駐車料金取得画面に戻るべきエラーの場合
                        {
                            await PageDialogService.DisplayAlertAsync("", errorMessage, ResourceUtils.GetResx("COMMON_ButtonClose"));
                            await GoBackTopWithNoStack();
                            return false;
                        }

                        await PageDialogService.DisplayAlertAsync("", errorMessage, ResourceUtils.GetResx("COMMON_ButtonClose"));
                        return false;
                    }
                    else  //通信できていない場合のエラー
                    {
                        // Any other recorded exception is treated as a communication failure. The
                        // fee is then recalculated so the screen is back in step with the server.
                        // If recalculation fails, RecalculateFee has already navigated to the top.
                        if (Exception.Value != null)
                        {
                            await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("APP_ErrorTitle6"), ResourceUtils.GetResx("SERVER_ErrorOther1"), ResourceUtils.GetResx("COMMON_ButtonClose"));

                            //料金を再計算して解消（失敗した場合は一回目の画面に戻る）
                            bool recalSucceed = await RecalculateFee();
                            if (!recalSucceed)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            finally
            {
                IgnoreErrorAlert = false;
            }
            // Also reached when the response was null but no exception was recorded, so the caller
            // goes on to refresh the screen.
            return true;
        }

        /// <summary>
        /// 料金表示処理
        /// </summary>
        /// <param name="code"></param>
        /// <param name="startPayment"></param>
        /// <returns></returns>
        private async Task CheckFee(string code, bool? startPayment)
        {
            // Compares the summed total, so it depends on UpdateParkingFee having run just before.
            // A zero total leads to the payment-complete page instead of staying here.
            if (TotalFee.Value == 0)
            {
                //料金が0円の場合、料金確認画面で理由を説明するアラートを出す
                string message = ResourceUtils.GetResx("FeeDisplay_Message1");
                bool checkedout = false;
                // The "already checked out" wording and the checkedout flag apply only when no
                // ticket code was used and the stored fee model reports a checkout. For example, a
                // null code with CheckoutFlag true sends checkedout = true.
                if (string.IsNullOrEmpty(code) && StatusService.LocalSetting.Value.ParkingFeeModel.CheckoutFlag)
                {
                    message = ResourceUtils.GetResx("FeeDisplay_Message2");
                    checkedout = true;
                }

                await PageDialogService.DisplayAlertAsync("", message, ResourceUtils.GetResx("COMMON_ButtonClose"));
                // Both values are passed to the payment-complete page. isPaymentFree is always
                // true on this path.
                var parameters = new NavigationParameters { { "checkedout", checkedout }, { "isPaymentFree", true } };
                await NavigationService.NavigateAsync<PaymentCompletePageViewModel>(parameters);
            }
            else if (startPayment == true && UnpaidVisible.Value && HasUnpaidRentalCar())
            {
                // Jumps to the unpaid confirmation only when payment was requested, an unpaid
                // balance is shown and at least one unpaid entry is a rental car. Otherwise the
                // page stays on the fee display.
                await NavigationService.NavigateAsync<UnpaidConfirmationPageViewModel>();
            }
        }
    }
}
