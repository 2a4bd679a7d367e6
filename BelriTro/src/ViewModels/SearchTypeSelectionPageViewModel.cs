/*
 * Lets the user pick how to search for vehicles. Two choices navigate straight to their own search
 * pages, and the third runs a search here against the signed-in account. NavigatingCommand
 * dispatches on its parameter. SearchCommandImpl wraps SearchAction in the loading helper and
 * turns the result into a page change or a dialog. TransitionPageImpl picks the next page from how
 * many vehicles came back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Models.ViewModels;
using System.Linq;

namespace BelriTro.ViewModels
{
    public class SearchTypeSelectionPageViewModel : ApiViewModelBase
    {
        private readonly IInOutService _inOutService;
        private readonly IAccountService _accountService;
        public AsyncReactiveCommand NavigatingCommand { get; } = new AsyncReactiveCommand();

        public SearchTypeSelectionPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService
            , IInOutService inOutService, IAccountService accountService)
            : base(navigationService, pageDialogService, apiService)
        {
            _inOutService = inOutService;
            _accountService = accountService;

            // The parameter is matched by its ToString text, so null or any other value falls
            // through every branch and nothing happens.
            NavigatingCommand.Subscribe(async x =>
            {
                if ("SearchByNumber".Equals(x?.ToString()))
                {
                    await NavigationService.NavigateAsync<SearchByNumberPageViewModel>();
                }
                else if ("SearchByTime".Equals(x?.ToString()))
                {
                    await NavigationService.NavigateAsync<SearchByTimePageViewModel>();
                }
                else if ("SearchByMyVehicle".Equals(x?.ToString()))
                {
                    await SearchCommandImpl();
                }
            });
        }

        /// <summary>
        /// The result counts only when it unboxes as the tuple; a null from SearchAction boxes to
        /// null and lands in the else branch. Dialogs appear only while Exception.Value is null, so
        /// a run that recorded an error gets no further message here.
        /// </summary>
        protected async Task SearchCommandImpl()
        {
            var result = await ExecuteLoadingAsync(async () => await SearchAction(), "");
            if (result is ValueTuple<InoutPageViewModelV2, List<VehicleInfoModel>> tuple
                && tuple.Item1 is InoutPageViewModelV2 model
                && tuple.Item2 is List<VehicleInfoModel> vehicleInfos)
            {
                // With an empty list, TimeSearchGuideFlag decides between the server's guide
                // message (an empty string if it is null) and the generic error text.
                if (vehicleInfos.Count > 0)
                {
                    await TransitionPageImpl(vehicleInfos, model.MaxPageNumber);
                }
                else if (Exception.Value == null)
                {
                    if (model.TimeSearchGuideFlag)
                    {
                        await PageDialogService.DisplayAlertAsync("", model.TimeSearchGuideMessage ?? "", ResourceUtils.GetResx("COMMON_ButtonClose"));
                    }
                    else
                    {
                        await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("SearchTypeSelection_ErrorMessage1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
                    }
                }
            }
            else if (result is null && Exception.Value == null
                && StatusService.LocalSetting.Value?.AccountInfo?.LicensePlates?.FirstOrDefault() is null)
            {
                await PageDialogService.DisplayAlertAsync("", ResourceUtils.GetResx("SearchTypeSelection_WarningMessage1"), ResourceUtils.GetResx("COMMON_ButtonClose"));
            }
        }

        /// <summary>
        /// Account info is refreshed before the plate search runs. The search asks for page 1 sized
        /// by VehicleListUpdateCount. A null search result returns null at once instead of being
        /// passed to GetVehicleInfoModelSet.
        /// </summary>
        protected async Task<(InoutPageViewModelV2, List<VehicleInfoModel>)?> SearchAction()
        {
            await _accountService.RetrieveAccountInfo();
            var result = await _inOutService.SearchByLicensePlate(1, AppSettings.Instance.VehicleListUpdateCount);
            if (result == null)
            {
                return null;
            }
            return await _inOutService.GetVehicleInfoModelSet(result);
        }

        /// <summary>
        /// One vehicle skips the list and goes to the confirmation page with its in/out view and
        /// image values. Two or more go to the list page with the max page number for paging. An
        /// empty list navigates nowhere, though SearchCommandImpl only calls this with a non-empty
        /// list.
        /// </summary>
        protected async Task TransitionPageImpl(List<VehicleInfoModel> vehicleInfos, int maxPageNo)
        {
            var count = vehicleInfos.Count;
            if (count == 1)
            {
                var vehicleInfo = vehicleInfos.First();
                var @params = new NavigationParameters
                {
                    { "inOutView", vehicleInfo.InoutView.Value },
                    { "image", vehicleInfo.ImageData.Value }
                };
                await NavigationService.NavigateAsync<VehicleConfirmationPageViewModel>(@params);
            }
            else if (count > 1)
            {
                var @params = new NavigationParameters
                {
                    { "registered", true },
                    { "maxPageNumber", maxPageNo },
                    { "vehicleInfos", vehicleInfos }
                };
                await NavigationService.NavigateAsync<VehicleListPageViewModel>(@params);
            }
        }
    }
}
