/*
 * Handles a tap on a parking entry in the search with charges: it asks the parking service for the
 * lot's fee list URL, opens that URL in the external browser and then goes back.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTroApiModels.Models.ViewModels;
using BelriTro.Services;
using System;
using Xamarin.Essentials;
using BelriTro.Models;

namespace BelriTro.ViewModels
{
    public class ParkingListWithChargesPageViewModel : ParkingListViewModelBase
    {
        /// <summary>
        /// タップコマンド
        /// </summary>
        public AsyncReactiveCommand SelectedCommand { get; } = new AsyncReactiveCommand();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="locationService"></param>
        /// <param name="parkingService"></param>
        /// <param name="pageDialogService"></param>
        public ParkingListWithChargesPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            ILocationService locationService,
            IParkingService parkingService) : base(navigationService, pageDialogService, apiService, locationService, parkingService)
        {
            SelectedCommand.Subscribe(async () =>
            {
                var item = SelectedItem.Value;
                if (item == null)
                {
                    return;
                }

                // The as cast means that any result other than a ParkingFeesListResponse,
                // including null, skips the browser step.
                var response = await ExecuteLoadingAsync(async () => await parkingService.ParkingFeelistUrl(item.Id), "") as ParkingFeesListResponse;
                if (response != null)
                {
                    var url = response.Url;
                    try
                    {
                        // Going back happens only after the browser has opened; a null or
                        // malformed URL makes new Uri throw, which jumps to the catch and leaves
                        // this page open.
                        await Browser.OpenAsync(new Uri(url), BrowserLaunchMode.External);
                        await NavigationService.GoBackAsync();
                    }
                    catch (Exception ex)
                    {
                        // The failure is only logged at debug level, and the user sees no message.
                        Logger.Log(ex.ToString(), Category.Debug);
                    }
                }
                // The selection is cleared on every path after a tap, so the next tap starts with
                // no selection.
                SelectedItem.Value = null;
            });
        }
    }
}
