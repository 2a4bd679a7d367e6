/*
 * Runs a vehicle search by a date and time, using the shared search flow of SearchViewModelBase.
 * SelectedData supplies the day and SelectedTime the time of day. SearchAction and
 * TransitionPageImpl combine them the same way into one DateTime. SearchCommand is enabled exactly
 * when the base class's CanSearch is true, with no input check of its own. One vehicle leads to
 * the confirmation page and several to the list page. When none are found and no exception was
 * recorded, an alert is shown.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// 時刻検索画面のViewModel
    /// </summary>
    public class SearchByTimePageViewModel : SearchViewModelBase
    {
        /// <summary>
        /// Set once to today's date when the view model is created; nothing here updates it
        /// afterwards.
        /// </summary>
        public ReactivePropertySlim<DateTime> MaxDate { get; } = new ReactivePropertySlim<DateTime>(DateTime.Today);
        /// <summary>
        /// 日付の検索項目
        /// </summary>
        public ReactiveProperty<DateTime> SelectedData { get; } = new ReactiveProperty<DateTime>(DateTime.Now);
        /// <summary>
        /// 時刻の検索項目
        /// </summary>
        public ReactivePropertySlim<TimeSpan> SelectedTime { get; } = new ReactivePropertySlim<TimeSpan>(DateTime.Now.TimeOfDay);
        /// <summary>
        /// 検索処理
        /// </summary>
        public AsyncReactiveCommand SearchCommand { get; }

        /// <summary>
        /// SearchByTimePageViewModelのコンストラクタ
        /// </summary>
        /// <param name="navigationService">Prismが提供するナビゲーションサービスクラス</param>
        /// <param name="pageDialogService">Prismが提供するダイアログサービスクラス</param>
        /// <param name="apiService">API通信サービスクラス</param>
        /// <param name="inOutService">入出庫に関する処理サービスクラス</param>
        public SearchByTimePageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IInOutService inOutService) :base(navigationService, pageDialogService, apiService, inOutService)
        {
            // Shown by TransitionPageImpl when the search returns no vehicles and no exception was
            // recorded.
            SearchErrorText = Helpers.ResourceUtils.GetResx("SearchByTime_ErrorMessage1");

            //親クラスのCanSearchを使用
            SearchCommand = CanSearch.ToAsyncReactiveCommand();

            //「検索」ボタン押下時にCommandが発火する
            SearchCommand.Subscribe(async () =>
            {
                //検索処理
                await SearchCommandImpl();
            });
        }
 
        /// <summary>
        /// 検索のAPI通信
        /// </summary>
        /// <returns>入出庫予定情報</returns>
        protected override async Task<(InoutPageViewModelV2, List<VehicleInfoModel>)> SearchAction()
        {
            //禁則チェック済みの選択された日付+時刻
            var searchTime = SelectedData.Value.Date.Add(SelectedTime.Value);

            //API通信
            var result = await InOutService.SearchByTime(searchTime, 1, AppSettings.Instance.VehicleListUpdateCount);
            // Date drops the time part of SelectedData, so a SelectedTime of 14:30 yields the
            // chosen day at 14:30, whatever time SelectedData was created with. The request asks
            // for page 1, with the page size taken from VehicleListUpdateCount.
            return await InOutService.GetVehicleInfoModelSet(result);
        }

        /// <summary>
        /// 検索結果がなくて画面遷移前のアラート表示
        /// </summary>
        /// <param name="vehicleInfos">入出庫アニメーション情報</param>
        /// <param name="inoutPage">入出庫予定情報</param>
        /// <returns></returns>
        protected override async Task TransitionPageImpl(List<VehicleInfoModel> vehicleInfos, InoutPageViewModelV2 inoutPage)
        {
            // One vehicle opens the confirmation page directly with its in/out view and image.
            if (vehicleInfos.Count == 1)
            {
                var vInfo = vehicleInfos.First();
                var param = new NavigationParameters()
                {
                    { "inOutView", vInfo.InoutView.Value },
                    { "image", vInfo.ImageData.Value }
                };
                await NavigationService.NavigateAsync<VehicleConfirmationPageViewModel>(param);
            }
            else if (vehicleInfos.Count > 1)
            {
                //禁則チェック済みの選択された日付 + 時刻
                var searchTime = SelectedData.Value.Date.Add(SelectedTime.Value);
                // The list page receives the combined time, rebuilt here from the current
                // selections, together with the page count and the first page of vehicles.
                var param = new NavigationParameters()
                {
                    { "time", searchTime },
                    { "maxPageNumber", inoutPage.MaxPageNumber },
                    { "vehicleInfos", vehicleInfos }
                };
                await NavigationService.NavigateAsync<VehicleListPageViewModel>(param);
            }
            else if (Exception.Value == null)
            {
               // Only the generic no-result message is shown here; this path has no time-search
               // guide case.
               await PageDialogService.DisplayAlertAsync("", SearchErrorText, Helpers.ResourceUtils.GetResx("COMMON_ButtonClose"));
            }
        }
    }
}
