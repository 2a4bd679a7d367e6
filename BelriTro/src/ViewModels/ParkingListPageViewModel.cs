/*
 * Handles a tap on a parking entry in the plain search list, while loading and refresh come from
 * ParkingListViewModelBase. An unsupported lot, or one under maintenance, only shows a message.
 * Otherwise the user is asked to confirm, and on yes the lot is stored in the local setting and
 * the search type selection page opens.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Services;

namespace BelriTro.ViewModels
{
    public class ParkingListPageViewModel : ParkingListViewModelBase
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
        public ParkingListPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IApiService apiService,
            ILocationService locationService,
            IParkingService parkingService) : base(navigationService, pageDialogService, apiService, locationService, parkingService)
        {
            SelectedCommand.Subscribe(async () =>
            {
                var item = SelectedItem.Value;
                // The command may fire with no selection, including after the selection is cleared
                // at its end; in that case nothing happens.
                if(item == null)
                {
                    return;
                }

                // サポートフラグが立っていない場合
                if (!item.SupportFlag)
                {
                    var message = ResourceUtils.GetResx("ParkingList_Message1", item.Name);
                    await PageDialogService.DisplayAlertAsync("", message, ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
                // 駐車場のメンテナンス中フラグが立っている場合
                else if (item.MaintenanceFlag)
                {
                    await PageDialogService.DisplayAlertAsync("", item.MaintenanceMessage, ResourceUtils.GetResx("COMMON_ButtonClose"));
                }
                // 通常
                else if (await PageDialogService.DisplayAlertAsync(ResourceUtils.GetResx("COMMON_ConfirmationTitle1"),
                    ResourceUtils.GetResx("COMMON_ConfirmationMessage1", item?.Name),
                    ResourceUtils.GetResx("COMMON_ButtonYes"),
                    ResourceUtils.GetResx("COMMON_ButtonNo")))
                {
                    // The chosen lot is written to the shared local setting before the navigation
                    // starts.
                    StatusService.LocalSetting.Value.ParkingModel = item;
                    await NavigationService.NavigateAsync<SearchTypeSelectionPageViewModel>();
                }
                // Every branch reaches this line, so the selection is empty again when the command
                // ends.
                SelectedItem.Value = null;
            });
        }
    }
}
