/*
 * Declares lookups of entry and exit records, paged by page number and count, searching by a
 * number, by a time, or by license plate with no argument. It also declares image fetches by key
 * or by URL, with retry on by default.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriTro.Models;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    /// <summary>
    /// 入出庫のサービス
    /// </summary>
    public interface IInOutService
    {
        Task<InoutPageViewModelV2> SearchByNumber(string number, int pageNo, int count);
        Task<InoutPageViewModelV2> SearchByTime(DateTime dateTime, int pageNo, int count);
        Task<InoutPageViewModelV2> SearchByLicensePlate(int pageNo, int count);
        Task<FileDataResponse> GetImage(string key, bool retry = true);
        Task<FileDataResponse> GetImageByUrl(string url, bool retry = true);
        /// <summary>
        /// Returns a tuple of the given page and a list of vehicle info models.
        /// </summary>
        Task<(InoutPageViewModelV2 _model, List<VehicleInfoModel> _list)> GetVehicleInfoModelSet(InoutPageViewModelV2 inoutPage);
    }
}
