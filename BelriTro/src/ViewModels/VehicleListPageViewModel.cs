/*
 * Shows a paged list of vehicle in/out records from a search and lets the user pick one to
 * confirm. The first page, the last page number and one search criterion (number, registered
 * vehicle or time) arrive through navigation parameters. LoadMoreDataCommand fetches later pages
 * with that same criterion and appends them to the list. Selecting a vehicle opens
 * VehicleConfirmationPageViewModel. IsBusy starts true and is true during every fetch, and
 * CanNavigate blocks both commands while it is set.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelriTro.ViewModels
{
    public class VehicleListPageViewModel : ApiViewModelBase
    {
        private readonly IInOutService _inOutService;
        public ReactivePropertySlim<VehicleInfoModel> SelectedItem { get; } = new ReactivePropertySlim<VehicleInfoModel>();
        /// <summary>
        /// Starts true, so both commands do nothing until OnNavigatedTo delivers the first list.
        /// </summary>
        public ReactivePropertySlim<bool> IsBusy { get; } = new ReactivePropertySlim<bool>(true);

        /// <summary>
        /// Set once the next page index passes the last page, after which load-more requests stop.
        /// </summary>
        private bool _reachedMaxPage = false;
        /// <summary>
        /// 次のページ
        /// </summary>
        private int _currentPageIndex = 2;

        //
        // Summary:
        //     車両検索画面からの画面遷移時に登録済み車両選択の場合に利用
        private bool _registeredVehicle = false;

        /// <summary>
        /// The default value is DateTime.MinValue. It is used only when neither a number nor the
        /// registered flag was given.
        /// </summary>
        private DateTime _searchParamTime = default(DateTime);

        /// <summary>
        /// Null means no number search. UpdateVehicleList tries the number first, then the
        /// registered flag, then the time.
        /// </summary>
        private string _searchParamNo = default(string);

        public AsyncReactiveCommand SelectedCommand { get; } = new AsyncReactiveCommand();
        public AsyncReactiveCommand LoadMoreDataCommand { get; } = new AsyncReactiveCommand();
        private ObservableCollection<VehicleInfoModel> _vehicleList;
        /// <summary>
        /// Replacing the collection raises a property change. Later pages are appended with Add,
        /// which raises collection changes instead.
        /// </summary>
        public ObservableCollection<VehicleInfoModel> VehicleList
        {
            get
            {
                return this._vehicleList;
            }
            set
            {
                base.SetProperty(ref this._vehicleList, value, "VehicleList");
            }
        }

        public VehicleListPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService, IInOutService inOutService)

            : base(navigationService, pageDialogService, apiService)
        {
            _inOutService = inOutService;




            SelectedCommand.Subscribe(async () =>
            {
                var selectedVehicle = SelectedItem.Value;
                if (selectedVehicle == null)
                {
                    return;
                }

                // When the command is blocked, the selection is cleared so the same row can be
                // tapped again later.
                if (CanNavigate() == false)
                {
                    SelectedItem.Value = null;
                    return;
                }

                NavigationParameters parameters = new NavigationParameters();

                // These keys match the ones VehicleConfirmationPageViewModel.OnNavigatedTo reads.
                parameters.Add("inOutView", selectedVehicle.InoutView.Value);
                parameters.Add("image", selectedVehicle.ImageData.Value);


                await NavigationService.NavigateAsync<VehicleConfirmationPageViewModel>(parameters);

                SelectedItem.Value = null;
            });

            LoadMoreDataCommand.Subscribe(async () =>
            {
                if (_reachedMaxPage) return;

                if (CanNavigate() == false)
                {
                    return;
                }

                // More pages are loaded only when the list exists and its last item is not null.
                if (VehicleList?.LastOrDefault() != null)
                {
                    await UpdateVehicleList();
                }
       
                return;
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Because of the else-if chain, only one criterion is stored per navigation, and a
            // number wins over a time or the registered flag.
            if (parameters.ContainsKey("number"))
            {
                _searchParamNo = parameters.GetValue<string>("number");
            }
            else if (parameters.ContainsKey("time"))
            {
                _searchParamTime = parameters.GetValue<DateTime>("time");

            }
            else if (parameters.ContainsKey("registered"))
            {
                _registeredVehicle = parameters.GetValue<bool>("registered");
            }

            if (parameters.ContainsKey("vehicleInfos"))
            {
                // The as cast yields null if the value is not a List<VehicleInfoModel>.
                var vehicleInfos = parameters["vehicleInfos"] as List<VehicleInfoModel>;
                var maxPageNumber = parameters.GetValue<int>("maxPageNumber");
                // The next page is the current page plus one; paging stops once it passes the
                // last page, as after each later page.
                _reachedMaxPage = _currentPageIndex > maxPageNumber;
                this.VehicleList = new ObservableCollection<VehicleInfoModel>(vehicleInfos);
                IsBusy.Value = false;
          
            }
        }

        public bool CanNavigate()
        {
            // True only when this page's name matches the last page name and nothing is loading,
            // so taps while another page is on top or during a fetch are ignored.
            return INavigationUtils.GetPageNameFromViewModelType(this.GetType()) == INavigationUtils.GetLastPageName() && IsBusy.Value == false;
        }

        private async Task UpdateVehicleList( )
        {

            // IsBusy is set before the request and cleared in finally, so a failed request still
            // re-enables the commands.
            IsBusy.Value = true;
            try
            {
                Logger.Log($"IsBusy Start , DataTime = {DateTime.Now:HH:mm:ss.fff}");

                BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2 result = null;


                if (_searchParamNo != null)
                {
                    result = (BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2) await RequestAsync(async () =>
                    {
                        return await _inOutService.SearchByNumber(_searchParamNo, _currentPageIndex, AppSettings.Instance.VehicleListUpdateCount);
                    });
                }
                else if (_registeredVehicle)
                {


                    result = (BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2) await RequestAsync(async () =>
                    {
                        return await _inOutService.SearchByLicensePlate(_currentPageIndex, AppSettings.Instance.VehicleListUpdateCount);
                    });


                }
                else
                {

                    result = (BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2) await RequestAsync(async () =>
                    {
                        return await _inOutService.SearchByTime(_searchParamTime, _currentPageIndex, AppSettings.Instance.VehicleListUpdateCount);
                    });

                }


                // A null result leaves the page index and the flag unchanged, so the next
                // load-more retries the same page.
                if (result != null)
                {
                    result.InOutViews.ToList().ForEach(x =>
                    {
                        VehicleList.Add(new VehicleInfoModel(x,  _inOutService));
                    });
                    // The next index comes from the server's page number. For example, with
                    // PageNumber 3 and MaxPageNumber 3, the index becomes 4, which is greater than
                    // 3, so paging stops.
                    _currentPageIndex = result.PageNumber + 1;
                    _reachedMaxPage = _currentPageIndex > result.MaxPageNumber;

                }
            }
            finally
            {
                Logger.Log($"IsBusy End , DataTime = {DateTime.Now:HH:mm:ss.fff}");
                IsBusy.Value = false;

            }


        }
    }
}
