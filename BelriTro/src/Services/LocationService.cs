/*
 * Wraps the Xamarin.Essentials geolocation and location-permission calls so that callers never see
 * an exception. Each public method catches every failure, logs it through the injected logger
 * under the Exception category, and returns a default value: a null location or false.
 * CheckAndRequestLocationPermission checks the when-in-use permission first and shows a prompt
 * only if it is not already granted. The location getters do not check permission themselves, so a
 * missing permission surfaces only as a logged PermissionException and a null result.
 */
using Xamarin.Essentials;

using System;
using System.Threading.Tasks;
using Device = Xamarin.Forms.Device;
using BelriTro.Models;

namespace BelriTro.Services
{
    public class LocationService : ILocationService
    {
        /// <summary>
        /// Timeout passed with Medium accuracy to every GeolocationRequest built in
        /// GetLocationAsync.
        /// </summary>
        private static readonly TimeSpan TimeLimit = TimeSpan.FromMinutes(1);

        private readonly ILoggerService _loggerService;

        public LocationService(ILoggerService loggerService)
        {
            _loggerService = loggerService;
        }

        /// <summary>
        /// Asks for a new fix rather than a cached one, and returns null when none arrives or when
        /// any exception is caught below.
        /// </summary>
        public async Task<Location> GetLocationAsync()
        {
            Location location = null;
            try
            {
                location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeLimit));
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                _loggerService.Log(fnsEx.ToString(), Models.Category.Exception);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                _loggerService.Log(fneEx.ToString(), Models.Category.Exception);
            }
            catch (PermissionException pEx)
            {
                _loggerService.Log(pEx.ToString(), Models.Category.Exception);
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString(), Models.Category.Exception);
            }
            // Null here means either no fix or a logged failure, and the caller cannot tell which.
            return location;
        }

        public async Task<Location> GetLastKnownLocationAsync()
        {
            Location location = null;

            try
            {
                // Returns the cached fix without starting a new one, so the result can be stale or
                // null even when location access works.
                location = await Geolocation.GetLastKnownLocationAsync();
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                _loggerService.Log(fnsEx.ToString(), Models.Category.Exception);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                _loggerService.Log(fneEx.ToString(), Models.Category.Exception);
            }
            catch (PermissionException pEx)
            {
                _loggerService.Log(pEx.ToString(), Models.Category.Exception);
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString(), Models.Category.Exception);
            }
            return location;
        }

        /// <summary>
        /// 位置情報権限の確認
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckAndRequestLocationPermission()
        {
            bool result = false;
            try
            {
                // Requesting only after a failed check avoids prompting a user who has already
                // granted access.
                result = await CheckLocationPermission();
                if (!result)
                {
                    result = await RequestLocationPermission();
                }
            }
            catch (Exception ex)
            {
                // A failure in either step leaves result false, which is the same value a denial
                // gives.
                _loggerService.Log(ex.ToString(), Category.Exception);
            }
            return result;
        }

        /// <summary>
        /// Only Granted counts as success, and every other status returns false.
        /// </summary>
        private async Task<bool> CheckLocationPermission()
        {
            //位置情報権限確認
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            _loggerService.Log($"####CheckLocationPermission Permision Status = {status}", Category.Debug);
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Reached only after CheckLocationPermission returned false, and it compares the returned
        /// status the same way.
        /// </summary>
        private async Task<bool> RequestLocationPermission()
        {
            var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            _loggerService.Log($"####RequestLocationPermission Permision Status = {status}", Category.Debug);
            return status == PermissionStatus.Granted;
        }
    }
}
