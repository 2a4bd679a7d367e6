/*
 * Loads parkings near the device position for the list pages derived from this class.
 * UpdateParkingList runs once from the constructor and again on each RefreshCommand: it checks
 * location permission, reads the position, searches by that position inside ExecuteLoadingAsync,
 * and replaces ParkingList with the results. HasParking tells the page whether the list has
 * entries, and subclasses act on SelectedItem.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    public abstract class ParkingListViewModelBase : ApiViewModelBase
    {
        /// <summary>
        /// ロケーションサービス
        /// </summary>
        private readonly ILocationService _locationService;

        /// <summary>
        /// 駐車場検索サービス
        /// </summary>
        private readonly IParkingService _parkingService;

        /// <summary>
        /// The list is replaced as a whole rather than edited, so the page is notified through
        /// SetProperty on each load.
        /// </summary>
        private ObservableCollection<ParkingViewModelV2> _parkingList;

        public ReactivePropertySlim<bool> HasParking { get; } = new ReactivePropertySlim<bool>();

        public ReactivePropertySlim<ParkingViewModelV2> SelectedItem { get; } = new ReactivePropertySlim<ParkingViewModelV2>();

        public AsyncReactiveCommand RefreshCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="locationService"></param>
        /// <param name="parkingService"></param>
        /// <param name="pageDialogService"></param>
        public ParkingListViewModelBase(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            ILocationService locationService,
            IParkingService parkingService) : base(navigationService, pageDialogService, apiService)
        {
            _locationService = locationService;
            _parkingService = parkingService;
            // Started without awaiting, so construction finishes while the permission check,
            // location lookup and search are still running.
            _ = UpdateParkingList();

            RefreshCommand.Subscribe(async () =>
            {
                await UpdateParkingList();
            });
        }

        public ObservableCollection<ParkingViewModelV2> ParkingList
        {
            get => _parkingList;
            set => SetProperty(ref _parkingList, value);
        }

        private async Task UpdateParkingList()
        {
            // Because the list and HasParking are cleared first, a refresh never shows the
            // previous results while the new search runs, and a denied permission leaves both
            // empty.
            ParkingList = new ObservableCollection<ParkingViewModelV2>();
            HasParking.Value = false;

            // 権限がない場合
            if (!await _locationService.CheckAndRequestLocationPermission())
            {
                await PageDialogService.DisplayAlertAsync(
                    ResourceUtils.GetResx("APP_ErrorTitle2"),
                    ResourceUtils.GetResx("APP_ErrorLocation"),
                    ResourceUtils.GetResx("COMMON_ButtonClose"));

                // Without permission there is nothing to list, so the user is sent back after the
                // alert.
                await NavigationService.GoBackAsync();
            }
            // 処理を開始
            else
            {
                Func<Task<object>> function = async () =>
                {
                    // 位置情報を取得
                    var location = await _locationService.GetLocationAsync();
                    if (location == null)
                    {
                        // A missing position gives a null result, which ends up as an empty list
                        // below.
                        return null;
                    }

                    // 駐車場情報を取得
                    return await _parkingService.SearchByPosition(location);
                };

                var res = (ParkingSearchViewModelV2)await ExecuteLoadingAsync(function, "");

                //駐車場リスト
                var parkings = res?.Parkings;
                // The results are copied into a new list only when IsNullOrEmpty reports false;
                // otherwise parkingListTemp is null and the count check below fails.
                var parkingListTemp = !parkings.IsNullOrEmpty() ? new List<ParkingViewModelV2>(parkings) : null;
                if (parkingListTemp?.Count > 0)
                {
                    ParkingList = new ObservableCollection<ParkingViewModelV2>(parkingListTemp);
                }
                // 件数0かつエラー発生していない場合はエラーメッセージ表示
                else if (Exception.Value == null)
                {
                    await PageDialogService.DisplayAlertAsync(
                        ResourceUtils.GetResx("APP_ErrorTitle1"),
                        ResourceUtils.GetResx("ParkingList_ErrorMessage1"),
                        ResourceUtils.GetResx("COMMON_ButtonClose"));
                }

                await Task.Delay(50);
                // HasParking is set last, after a 50 ms pause, from whatever ParkingList holds at
                // that point.
                HasParking.Value = !ParkingList.IsNullOrEmpty();
            }
        }
    }
}
