/*
 * Declares parking lookups: parkings near a location, a parking's info for an entry or exit
 * record, and the fee list for a parking id.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Services
{
    /// <summary>
    /// 駐車場のサービス
    /// </summary>
    public interface IParkingService
    {
        Task<ParkingSearchViewModelV2> SearchByPosition(Location location);
        Task<ParkingInfoResponse> GetParkingInfo(InOutViewModel inOutViewModel);
        Task<ParkingFeesListResponse> ParkingFeelistUrl(int parkingId);
    }
}
