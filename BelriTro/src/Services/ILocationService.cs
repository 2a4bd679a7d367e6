/*
 * Declares fetching the device location, and checking and then requesting location permission.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BelriTro.Services
{
    /// <summary>
    /// 位置情報のサービス
    /// </summary>
    public interface ILocationService
    {
        Task<Location> GetLocationAsync();
        Task<bool> CheckAndRequestLocationPermission();
    }
}
