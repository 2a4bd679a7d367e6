using Prism;
using Prism.Ioc;
using BelriTro.Services;
using BelriTro.Services.GMOPGLib;
using BelriTro.Views;
using Xamarin.Forms;

namespace BelriTro
{
    /// <summary>
    /// アプリケーション
    /// </summary>
    public partial class App : PrismApplicationBase
    {
        /// <summary>
        /// 画面の横幅（DIP）。XAMLの読み込み前に決まる
        /// </summary>
        public static double ScreenWidth { get; } = Device.Info.ScaledScreenSize.Width;

        /// <summary>
        /// 画面の高さ（DIP）
        /// </summary>
        public static double ScreenHeight { get; } = Device.Info.ScaledScreenSize.Height;

        public App(IPlatformInitializer initializer) : base(initializer) { }

        protected override async void OnInitialized()
        {
            InitializeComponent();

            // 保存済みの設定（ログイン情報・回数制限）を読み込んでからトップ画面を開く
            var statusService = (IStatusService)Container.Resolve(typeof(IStatusService));
            await statusService.LoadSetting();
            statusService.CheckExpiredSettings();

            await NavigationService.NavigateAsync("NavigationPage/TopPage");
        }

        /// <summary>
        /// アプリが閉じられる前に、回数制限などの設定を保存する
        /// </summary>
        protected override async void OnSleep()
        {
            await ((IStatusService)Container.Resolve(typeof(IStatusService))).SaveSetting();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
#if DUMMY_API
            containerRegistry.RegisterSingleton<IApiService, ApiServiceDummy>();
#else
            containerRegistry.RegisterSingleton<IApiService, ApiService>();
#endif
            containerRegistry.RegisterSingleton<IStatusService, StatusService>();
            containerRegistry.RegisterSingleton<ILoggerService, LoggerService>();
            containerRegistry.RegisterSingleton<IAccountService, AccountService>();
            containerRegistry.RegisterSingleton<IInOutService, InOutService>();
            containerRegistry.RegisterSingleton<IParkingService, ParkingService>();
            containerRegistry.RegisterSingleton<IPaymentService, PaymentService>();
            containerRegistry.RegisterSingleton<IHelpMeService, HelpMeService>();
            containerRegistry.RegisterSingleton<IPushNotificationService, PushNotificationService>();
            containerRegistry.RegisterSingleton<ILocationService, LocationService>();
            containerRegistry.RegisterSingleton<IMediaAuthService, MediaAuthService>();
            containerRegistry.RegisterSingleton<IPhotoPickerService, PhotoPickerService>();
            containerRegistry.RegisterSingleton<IPhotoProcessingService, PhotoProcessingService>();
            containerRegistry.RegisterSingleton<IZxingService, ZxingService>();
            containerRegistry.RegisterSingleton<ITokenApiService, TokenApiService>();

            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<TopPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<AccountRegistrationPage>();
            containerRegistry.RegisterForNavigation<EmailAuthenticationForLoginPage>();
            containerRegistry.RegisterForNavigation<EmailAuthenticationForRegistrationPage>();
            containerRegistry.RegisterForNavigation<EmailAuthenticationForChangePage>();
            containerRegistry.RegisterForNavigation<RegisterVehiclePage>();
            containerRegistry.RegisterForNavigation<HomePage>();
            containerRegistry.RegisterForNavigation<MenuPage>();
            containerRegistry.RegisterForNavigation<MenuOtherPage>();
            containerRegistry.RegisterForNavigation<MenuAccountPage>();
            containerRegistry.RegisterForNavigation<LicenseTopPage>();
            containerRegistry.RegisterForNavigation<LicenseViewPage>();
            containerRegistry.RegisterForNavigation<PushNotificationListPage>();
            containerRegistry.RegisterForNavigation<PaymentHistoryListPage>();
            containerRegistry.RegisterForNavigation<SelectInquiryItemPage>();
            containerRegistry.RegisterForNavigation<ContactFormInputPage>();
            containerRegistry.RegisterForNavigation<ServiceTicketImageSelectionPage>();
            containerRegistry.RegisterForNavigation<LicensePlateInputPage>();
            containerRegistry.RegisterForNavigation<ChangeEmailPage>();
            containerRegistry.RegisterForNavigation<ManageVehiclePage>();
            containerRegistry.RegisterForNavigation<ManageCreditCardPage>();
            containerRegistry.RegisterForNavigation<RegisterCreditCardPage>();
            containerRegistry.RegisterForNavigation<ParkingListPage>();
            containerRegistry.RegisterForNavigation<ParkingListWithChargesPage>();
            containerRegistry.RegisterForNavigation<SearchTypeSelectionPage>();
            containerRegistry.RegisterForNavigation<SearchByNumberPage>();
            containerRegistry.RegisterForNavigation<SearchByTimePage>();
            containerRegistry.RegisterForNavigation<VehicleListPage>();
            containerRegistry.RegisterForNavigation<VehicleConfirmationPage>();
            containerRegistry.RegisterForNavigation<ImagePreviewPage>();
            containerRegistry.RegisterForNavigation<FeeDisplayPage>();
            containerRegistry.RegisterForNavigation<QRScanPage>();
            containerRegistry.RegisterForNavigation<UnpaidConfirmationPage>();
            containerRegistry.RegisterForNavigation<SelectPaymentPage>();
            containerRegistry.RegisterForNavigation<CreditCardSelectionPage>();
            containerRegistry.RegisterForNavigation<CreditCardInformationInputPage>();
            containerRegistry.RegisterForNavigation<CreditCardScanPage>();
            containerRegistry.RegisterForNavigation<PaymentCompletePage>();
            containerRegistry.RegisterForNavigation<SendReceiptPage>();
        }
    }
}
