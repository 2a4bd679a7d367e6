/*
 * Runs a vehicle search by a number entered on an on-screen keypad. Key presses come in through
 * InputNoCommand and build InputNumber up to four characters, and an all-clear key empties it.
 * SearchCommand is enabled only while the base class's CanSearch is true and the input is
 * non-empty. It runs the shared SearchCommandImpl, and the overrides here supply the API request
 * and the handling of its result. One hit opens the confirmation page, several open the list page,
 * and no hit without a recorded exception shows an alert.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriTro.ViewModels
{
    /// <summary>
    /// 車番検索のViewModel
    /// </summary>
    public class SearchByNumberPageViewModel : SearchViewModelBase
    {
        /// <summary>
        /// テンキーの全クリアボタン文字列
        /// </summary>
        private static readonly string _ALL_CLEAR = ResourceUtils.GetResx("APP_ButtonAllClear");

        /// <summary>
        /// 車番の文字数
        /// </summary>
        private static readonly int _CAR_NO_COUNT = 4;

        /// <summary>
        /// 検索番号の入力項目
        /// </summary>
        public ReactivePropertySlim<string> InputNumber { get; } = new ReactivePropertySlim<string>("");
        /// <summary>
        /// 検索処理
        /// </summary>
        public AsyncReactiveCommand SearchCommand { get; }
        /// <summary>
        /// テンキー入力コマンド
        /// </summary>
        public ReactiveCommand<object> InputNoCommand { get; } = new ReactiveCommand<object>();

        /// <summary>
        /// SearchByNumberPageViewModelのコンストラクタ
        /// </summary>
        /// <param name="navigationService">Prismが提供するナビゲーションサービスクラス</param>
        /// <param name="pageDialogService">Prismが提供するダイアログサービスクラス</param>
        /// <param name="apiService">API通信サービスクラス</param>
        /// <param name="inOutService">入出庫に関する処理サービスクラス</param>
        public SearchByNumberPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IInOutService inOutService) : base(navigationService, pageDialogService, apiService, inOutService)
        {
            // The message shown when a search finds no vehicle and no exception was recorded.
            SearchErrorText = ResourceUtils.GetResx("SearchByNumber_ErrorMessage1");

            //入力を監視して、検索可能かつ入力欄に値ががある場合
            SearchCommand = CanSearch.CombineLatest(InputNumber, (canSearch, input) =>
            {
                //入出庫済み件数に達していない場合はfalse
                return canSearch && !string.IsNullOrEmpty(input);
            }).ToAsyncReactiveCommand();

            //「検索」ボタン押下時にCommandが発火する
            SearchCommand.Subscribe(async () =>
            {
                //検索処理
                await SearchCommandImpl();
            });

            //入力時に発火する
            InputNoCommand.Subscribe(x =>
            {
                //入力された文字列
                string input = x?.ToString();

                // A null parameter or empty text is ignored, and the input stays unchanged.
                if (string.IsNullOrEmpty(input))
                {
                    //NOP
                    return;
                }
                else if (_ALL_CLEAR.Equals(input))
                {
                    //全消しボタン入力した場合は入力値を空にする
                    InputNumber.Value = "";
                    // The all-clear key is recognised by its localized resource text, so the view
                    // must send exactly that text. Returning here keeps the text from being
                    // appended as input.
                    return;
                }
                //入力された値が車番の文字数より少ない場合は末尾に入力した文字列を追加する
                if (InputNumber.Value.Length < _CAR_NO_COUNT)
                {
                    // Input beyond the fourth character is dropped. With "123", pressing 4 gives
                    // "1234", and pressing 5 after that leaves "1234".
                    InputNumber.Value += input;
                }
            });
        }

        /// <summary>
        /// 検索のAPI通信
        /// </summary>
        /// <returns>入出庫予定情報</returns>
        protected override async Task<(InoutPageViewModelV2, List<VehicleInfoModel>)> SearchAction()
        {
            // Requests page 1, with the page size taken from VehicleListUpdateCount. The response
            // is then converted into the page info and the vehicle list.
            var result = await InOutService.SearchByNumber(InputNumber.Value, 1, AppSettings.Instance.VehicleListUpdateCount);
            return await InOutService.GetVehicleInfoModelSet(result); 
        }

        /// <summary>
        /// 検索結果がなくて画面遷移前のアラート表示
        /// </summary>
        /// <param name="vehicleInfos"></param>
        /// <param name="inoutPage">入出庫予定情報</param>
        /// <returns></returns>
        protected override async Task TransitionPageImpl(List<VehicleInfoModel> vehicleInfos, InoutPageViewModelV2 inoutPage)
        {
            // Exactly one vehicle goes straight to the confirmation page with its in/out view and
            // image.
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
                // The list page gets the searched number and the page count, together with the
                // first page of vehicles.
                var param = new NavigationParameters()
                {
                    { "number", InputNumber.Value },
                    { "maxPageNumber", inoutPage.MaxPageNumber },
                    { "vehicleInfos", vehicleInfos }
                };
                await NavigationService.NavigateAsync<VehicleListPageViewModel>(param);
            }
            else if (Exception.Value == null)
            {
                // With no vehicles and no exception, the guide message replaces the normal error
                // only when the result sets TimeSearchGuideFlag and the local
                // TimeSearchGuideTryable is false. A null guide message is shown as empty text.
                // After either alert, the local flag is set to false.
                if (inoutPage.TimeSearchGuideFlag && !StatusService.LocalSetting.Value.TimeSearchGuideTryable)
                {
                    await PageDialogService.DisplayAlertAsync("", inoutPage.TimeSearchGuideMessage ?? "", ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync("", SearchErrorText, ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
                //メッセージを見たので状態を検索機能有に戻す
                StatusService.LocalSetting.Value.TimeSearchGuideTryable = false;
            }
        }
    }
}
