/*
 * Runs in/out record searches (by number, time or the account's first license plate) and vehicle
 * image fetches for the current parking, and pairs each record with its image. Every method reads
 * the parking id from the status service's local setting at call time and stamps it into a request
 * model. The request is then sent through the API service. GetVehicleInfoModelSet builds on
 * GetVehicleInfoModel, which calls GetImage, so one search page leads to one image request per
 * record.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTroApiModels.Models.ReqestModels;

namespace BelriTro.Services
{
    public class InOutService : IInOutService
    {
        readonly IApiService _apiService;
        readonly IStatusService _statusService;

        public InOutService(IApiService apiService, IStatusService statusService)
        {
            _apiService = apiService;
            _statusService = statusService;
           
        }

        public async Task<BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2> SearchByNumber(string number, int pageNo, int count)
        {
            // The parking is looked up on each call rather than cached, so a change to the local
            // setting applies to the next search.
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.INOUT_SEARCHBYNUMBER);

            // Leading zeros are stripped, and a value made only of zeros falls back to "0": "0012"
            // becomes "12", while "0000" becomes "" and then "0".
            var _number = number.TrimStart('0');
            _number = !string.IsNullOrEmpty(_number) ? _number : "0";

            var formParams = new SearchByNumberReqestModel()
            {
                ParkingId = parking.Id,
                Number = _number,
                PageNumber = pageNo,
                ViewNumber = count
            };
            // Searches always use the retrying call, unlike the image methods where retrying can
            // be turned off.
            return await _apiService.GetRetryUntilComplete<SearchByNumberReqestModel, BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2>(uri, formParams);
        }

        public async Task<BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2> SearchByTime(DateTime dateTime, int pageNo, int count)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.INOUT_SEARCHBYTIME);

            var formParams = new SearchByTimeReqestModel()
            {
                ParkingId = parking.Id,
                Time = dateTime,
                PageNumber = pageNo,
                ViewNumber = count
            };
            return await _apiService.GetRetryUntilComplete<SearchByTimeReqestModel, BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2>(uri, formParams);
        }

        public async Task<BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2> SearchByLicensePlate(int pageNo, int count)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            // Only the first registered plate is searched. A missing account info, plate list or
            // plate makes the method return null before any URI is built or request sent, so
            // callers must handle a null page.
            var licenseplate = _statusService.LocalSetting.Value.AccountInfo?.LicensePlates?.FirstOrDefault();
            if (licenseplate == null)
            {
                return null;
            }

            var uri = UriHelper.GetUri(UriHelper.INOUT_SEARCHBYLICENSEPLATE);

            // Number and class number get the same zero normalization as SearchByNumber: a class
            // number "030" is sent as "30" and "000" as "0". Kana and place are sent unchanged.
            var _number = licenseplate.Number.TrimStart('0');
            _number = !string.IsNullOrEmpty(_number) ? _number : "0";

            var _classnumber = licenseplate.ClassNumber.TrimStart('0');
            _classnumber = !string.IsNullOrEmpty(_classnumber) ? _classnumber : "0";

            var formParams = new SearchByLicensePlateRequestModel()
            {
                ParkingId = parking.Id,
                PageNumber = pageNo,
                ViewNumber = count,
                ClassNumber = _classnumber,
                Kana = licenseplate.Kana,
                Number = _number,
                Place = licenseplate.Place,
            };
            return await _apiService.GetRetryUntilComplete<SearchByLicensePlateRequestModel, BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2>(uri, formParams);
        }


        public async Task<BelriTroApiModels.Models.ViewModels.FileDataResponse> GetImage(string key, bool retry = true)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.INOUT_GETIMAGE);

            var formParams = new VehicleImageReqestModel()
            {
                Key = key,
                ParkingId = parking.Id
            };
            // The retry parameter defaults to true. Passing false sends a single GetAsync request
            // instead of GetRetryUntilComplete.
            if (retry)
            {
                return await _apiService.GetRetryUntilComplete<VehicleImageReqestModel, BelriTroApiModels.Models.ViewModels.FileDataResponse>(uri, formParams);
            }
            else
            {
                return await _apiService.GetAsync<VehicleImageReqestModel, BelriTroApiModels.Models.ViewModels.FileDataResponse>(uri, formParams);
            }

        }

        public async Task<BelriTroApiModels.Models.ViewModels.FileDataResponse> GetImageByUrl(string url, bool retry = true)
        {
            var parking = _statusService.LocalSetting.Value.ParkingModel;

            var uri = UriHelper.GetUri(UriHelper.INOUT_GETIMAGE_URL);

            var formParams = new GetImageByUrlReqestModel()
            {
                Url = url,
                ParkingId = parking.Id
            };
            if (retry)
            {
                return await _apiService.GetRetryUntilComplete<GetImageByUrlReqestModel, BelriTroApiModels.Models.ViewModels.FileDataResponse>(uri, formParams);
            }
            else
            {
                return await _apiService.GetAsync<GetImageByUrlReqestModel, BelriTroApiModels.Models.ViewModels.FileDataResponse>(uri, formParams);
            }
        }

        public async Task<VehicleInfoModel> GetVehicleInfoModel(BelriTroApiModels.Models.ViewModels.InOutViewModel inoutView)
        {
            // Uses GetImage with its default retry. A null response gives the model null image
            // data rather than failing.
            var imageInfo = await GetImage(inoutView.Key);

            return new VehicleInfoModel(inoutView, imageInfo?.Data);
        }

        public async Task<(BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2 _model, System.Collections.Generic.List<VehicleInfoModel> _list)> GetVehicleInfoModelSet(BelriTroApiModels.Models.ViewModels.InoutPageViewModelV2 inoutPage)
        {
            // Result cases: a null page returns (null, null); a page whose views are null or empty
            // returns the page with an empty list; otherwise the list holds one model per view.
            var vehicleInfoList = inoutPage?.InOutViews;

            System.Collections.Generic.List<VehicleInfoModel> vehicleInfoModels = null;
            if (!vehicleInfoList.IsNullOrEmpty())
            {
                // All image fetches start together and are awaited as a group. Task.WhenAll keeps
                // results in the order of InOutViews, so list entries line up with the page's
                // views.
                vehicleInfoModels = (await Task.WhenAll(vehicleInfoList.Select(async x => await GetVehicleInfoModel(x)))).ToList();
            }
            else if (inoutPage != null && vehicleInfoModels == null)
            {
                vehicleInfoModels = new System.Collections.Generic.List<VehicleInfoModel>();
            }
            return (inoutPage, vehicleInfoModels);
        }
    }
}
