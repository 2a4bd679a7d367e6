/*
 * Lists the stored unpaid entries a page at a time and lets the user set each entry's consent
 * status. OnNavigatedTo shows the first VehicleListUpdateCount entries of UnpaidInfo.
 * LoadMoreDataCommand appends the next page until the maximum page number is reached.
 * SelectedCommand copies each row's consent back into the stored entries by Id before going back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Models;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    public class UnpaidConfirmationPageViewModel : ApiViewModelBase
    {
        private readonly IInOutService _inOutService;
        private bool _reachedMaxPage;

        /// <summary>
        /// Counts the pages already shown; it starts at 1 because OnNavigatedTo loads the first
        /// page itself.
        /// </summary>
        private int _currentPageIndex = 1;

        public UnpaidConfirmationPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            IInOutService inOutService
        ) : base(navigationService, pageDialogService, apiService)
        {
            _inOutService = inOutService;

            SelectedCommand.Subscribe(async () =>
            {
                var unpaidInfo = StatusService.LocalSetting.Value.UnpaidInfo;
                // Only rows currently in UnpaidList are written back, so entries on pages that
                // were never loaded keep their stored consent.
                UnpaidList.ToList().ForEach(x => { unpaidInfo.UnpaidDataList[x.UnpaidData.Value.Id].ConsentStatus = x.ConsentStatus; });
                await navigationService.GoBackAsync();
            });
            LoadMoreDataCommand.Subscribe(async () =>
            {
                if (_reachedMaxPage)
                {
                    return;
                }

                // Nothing is appended while the list is null or empty.
                if (UnpaidList?.LastOrDefault() is not null)
                {
                    UpdateUnpaidList();
                }
            });
        }

        public ReactivePropertySlim<int> UnpaidCount { get; } = new();

        public AsyncReactiveCommand SelectedCommand { get; } = new();

        public AsyncReactiveCommand LoadMoreDataCommand { get; } = new();

        private ObservableCollection<UnpaidDataModel> _unpaidList;
        public ObservableCollection<UnpaidDataModel> UnpaidList
        {
            get => _unpaidList;
            set => SetProperty(ref _unpaidList, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            var unpaidInfo = StatusService.LocalSetting.Value.UnpaidInfo;
            var count = AppSettings.Instance.VehicleListUpdateCount;

            // When there is a single page, 1 >= 1 holds, so loading more does nothing from the
            // start.
            _reachedMaxPage = _currentPageIndex >= unpaidInfo.GetMaxPageNumber();

            // The first page builds each model from the entry's stored image data, while later
            // pages pass _inOutService instead.
            var unpaidList = unpaidInfo.UnpaidDataList.Values.Take(count).ToList().ConvertAll(x =>
                new UnpaidDataModel(x.UnpaidData.Value, x.ImageData.Value, x.ConsentStatus.Value, StatusService.IsZenroRia.Value));

            UnpaidList = new ObservableCollection<UnpaidDataModel>(unpaidList);

            UnpaidCount.Value = unpaidInfo.GetUnpaidCount();
        }
        private void UpdateUnpaidList()
        {
            try
            {
                Logger.Log($"UpdateUnpaidList Start , DataTime = {DateTime.Now:HH:mm:ss.fff}");
                var unpaidInfo = StatusService.LocalSetting.Value.UnpaidInfo;
                var count = AppSettings.Instance.VehicleListUpdateCount;

                // With a page size of 20 and an index of 1, Skip(20).Take(20) appends entries 21
                // to 40, and the index then becomes 2.
                unpaidInfo.UnpaidDataList.Values.Skip(count * _currentPageIndex).Take(count).ToList()
                    .ForEach(x => UnpaidList.Add(new UnpaidDataModel(x.UnpaidData.Value, _inOutService, x.ConsentStatus.Value, StatusService.IsZenroRia.Value)));

                _currentPageIndex++;
                // After the increment, the index is the number of pages loaded, so loading stops
                // once it reaches the maximum, as on first display.
                _reachedMaxPage = _currentPageIndex >= unpaidInfo.GetMaxPageNumber();
            }
            finally
            {
                Logger.Log($"UpdateUnpaidList End , DataTime = {DateTime.Now:HH:mm:ss.fff}");
            }
        }
    }
}
