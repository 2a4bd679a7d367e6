/*
 * Shared base for search pages that limits how many searches may be done. Subclasses supply the
 * search and the page transition. SearchCommandImpl runs the search, navigates, then spends one
 * unit of StatusService.SearchableCount, and CanSearch mirrors whether any count remains.
 */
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
using System;
using System.Reactive.Linq;
using Reactive.Bindings.Extensions;

namespace BelriTro.ViewModels
{
    public abstract class SearchViewModelBase : ApiViewModelBase
    {
        public ReadOnlyReactivePropertySlim<bool> CanSearch { get; }

        protected readonly IInOutService InOutService;

        protected static string SearchErrorText;

        protected abstract Task TransitionPageImpl(List<VehicleInfoModel> vehicleInfos, InoutPageViewModelV2 inoutPage);

        protected abstract Task<(InoutPageViewModelV2, List<VehicleInfoModel>)> SearchAction();

        public SearchViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService, IApiService apiService
            , IInOutService inOutService)
            : base(navigationService, pageDialogService, apiService)
        {
            // CanSearch is true while SearchableCount is above zero. For example, a count of 1
            // gives true, and the decrement after a search makes it 0 and false. Repeated values
            // are suppressed, and new subscribers get the current value at once.
            CanSearch = StatusService.SearchableCount.Select(x => x > 0).ToReadOnlyReactivePropertySlim(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            InOutService = inOutService;
        }

        protected async Task SearchCommandImpl()
        {
            var result = await ExecuteLoadingAsync(async () => await SearchAction(), "");
            if (result is ValueTuple<InoutPageViewModelV2, List<VehicleInfoModel>> tuple
                && tuple.Item1 is InoutPageViewModelV2 inoutPage
                && tuple.Item2 is List<VehicleInfoModel> vehicleInfos)
            {
                // The count is spent only after a tuple with both items came back and the
                // transition finished, so a null search costs nothing. The expiry date is stamped
                // with today only while it is still unset.
                await TransitionPageImpl(vehicleInfos, inoutPage);
                StatusService.SearchableCountExpiryDate ??= DateTime.Today;
                StatusService.SearchableCount.Value--;
            }
        }
    }
}
