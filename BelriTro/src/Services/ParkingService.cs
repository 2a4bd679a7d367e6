/*
 * Wraps three parking endpoints of the backend API: a search for car parks near a position, a
 * details lookup for one vehicle entry, and a fee-list lookup. Each method builds its URI with
 * UriHelper, fills a request model and awaits IApiService, returning the deserialised result. Only
 * GetParkingInfo reads the selected parking from the status service's local setting. The fee list
 * takes its parking id as an argument, and the position search needs no parking at all.
 */
using System.Threading.Tasks;
using BelriTro.Helpers;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    public class ParkingService : IParkingService
    {
        readonly IApiService _apiService;
        readonly IStatusService _statusService;

        public ParkingService(IApiService apiService, IStatusService statusService)
        {
            _apiService = apiService;
            _statusService = statusService;
        }

        /// <summary>
        /// The app version is sent with the position so the server can tell which client asks.
        /// </summary>
        public async Task<ParkingSearchViewModelV2> SearchByPosition(Xamarin.Essentials.Location location)
        {
            var uri = UriHelper.GetUri(UriHelper.PARKING_SEARCHBYPOSITION);
            // No selected parking is needed, so this can run before one is chosen. The location is
            // read directly, so a null location throws here before any request is made.
            var formParams = new SearchByPositionReqestModelV3()
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                AppVersion = Xamarin.Essentials.AppInfo.VersionString
            };

            return await _apiService.GetRetryUntilComplete<SearchByPositionReqestModelV3, ParkingSearchViewModelV2>(uri, formParams);
        }

        /// <summary>
        /// Looks up the car park's details for one vehicle entry, identified by its plate fields
        /// and key.
        /// </summary>
        public async Task<ParkingInfoResponse> GetParkingInfo(InOutViewModel inOutViewModel)
        {
            // If no parking is selected, ParkingModel is null and reading its Id throws before any
            // request is sent.
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.PARKING_PARKINGINFO);

            // The entry's CarNumber goes in the Number field, and the other plate fields and the
            // key are passed as they stand, without trimming.
            var formParams = new BelriTroApiModels.Models.ReqestModels.ParkingInfoReqestModel()
            {
                ParkingId = parking.Id,
                ClassNumber = inOutViewModel.ClassNumber,
                Kana = inOutViewModel.Kana,
                Key = inOutViewModel.Key,
                Number = inOutViewModel.CarNumber,
                Place = inOutViewModel.Place
            };

            return await _apiService.GetRetryUntilComplete<BelriTroApiModels.Models.ReqestModels.ParkingInfoReqestModel, ParkingInfoResponse>(uri, formParams);
        }
        
        /// <summary>
        /// The parking id is taken from the caller, not from the local setting, so the fee list of
        /// any car park can be asked for.
        /// </summary>
        public async Task<ParkingFeesListResponse> ParkingFeelistUrl(int parkingId)
        {
            var uri = UriHelper.GetUri(UriHelper.PARKING_PARKINGFEELISTURL);

            var formParams = new ParkingFeeReqestModel()
            {
                ParkingId = parkingId,
            };

            // Unlike the other lookups this is a single GET without retry.
            return await _apiService.GetAsync<ParkingFeeReqestModel, ParkingFeesListResponse>(uri, formParams);
        }
    }
}
