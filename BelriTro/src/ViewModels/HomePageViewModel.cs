/*
 * Backs the home screen: four commands take the user to the parking search, the search with
 * charges, vehicle management and the menu. The menu icon switches to a badged image when there
 * are unread notifications, and it is refreshed on each OnNavigatedTo. Navigation targets are
 * named by their view model types through the NavigateAsync extension. The OnAppearingEvent
 * subscription made in the constructor is released in Destroy.
 */
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Events;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    public class HomePageViewModel : ApiViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;

        public AsyncReactiveCommand NavigateCommand { get; } = new AsyncReactiveCommand();

        public AsyncReactiveCommand ChargesCommand { get; } = new AsyncReactiveCommand();

        public AsyncReactiveCommand CarManagementCommand { get; } = new AsyncReactiveCommand();

        public AsyncReactiveCommand MenuCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// Holds the menu icon file name that the page binds to; only UpdateIconFileName sets it.
        /// </summary>
        public ReactivePropertySlim<string> IconFileName { get; } = new ReactivePropertySlim<string>(mode: ReactivePropertyMode.Default);

        public HomePageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IAccountService accountService,
            IEventAggregator eventAggregator) : base(navigationService, pageDialogService, apiService)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<OnAppearingEvent>().Subscribe(OnAppearing);

            // 駐車場検索
            NavigateCommand.Subscribe(async () => await NavigationService.NavigateAsync<ParkingListPageViewModel>());

            // 駐車場検索（料金込み）
            ChargesCommand.Subscribe(async () => await NavigationService.NavigateAsync<ParkingListWithChargesPageViewModel>());

            // 車両管理
            CarManagementCommand.Subscribe(async () =>
            {
                // 車両情報を持っているかを確認
                var hasVehicle = await RequestAsync(async () =>
                {
                    return await accountService.RetrieveAccountInfo();
                });
                // RequestAsync yields an object, so navigation happens only when that object is a
                // boolean true; null, false or any other type leaves the user on this page.
                if (hasVehicle is bool flg && flg)
                {
                    await NavigationService.NavigateAsync<ManageVehiclePageViewModel>();
                }
            });

            // メニュー
            MenuCommand.Subscribe(async () => await NavigationService.NavigateAsync<MenuPageViewModel>());
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            UpdateIconFileName();
        }

        private void OnAppearing()
        {
            SwitchTopBarColor(true);
        }

        private void UpdateIconFileName()
        {
            // For example, HasUnreadNotification true gives "icon_menu_with_badge.png" and false
            // gives "icon_menu.png".
            IconFileName.Value = StatusService.HasUnreadNotification ? "icon_menu_with_badge.png" : "icon_menu.png";
        }

        public override void Destroy()
        {
            // Unsubscribes before the base cleanup runs, so the aggregator no longer calls
            // OnAppearing on a destroyed view model.
            _eventAggregator?.GetEvent<OnAppearingEvent>().Unsubscribe(OnAppearing);
            base.Destroy();
        }
    }
}
