/*
 * Checks camera, storage-read and storage-write permissions through Xamarin.Essentials and
 * requests them when needed. Each CheckAndRequest method follows the same pattern: it checks the
 * status, prompts only when the status is not Granted, and reports true only for Granted.
 * Exceptions from either step are caught and logged with the logger's default Debug category, and
 * the method then returns false. The Check methods are public, so they can test a status without
 * prompting. The Request methods are private and are reached only through the combined methods.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BelriTro.Services
{
    /// <summary>
    /// カメラ・メディアの認可確認サービス
    /// </summary>
    public class MediaAuthService : IMediaAuthService
    {
        private readonly ILoggerService _loggerService;

        public MediaAuthService(ILoggerService loggerService)
        {
            _loggerService = loggerService;
        }

        public async Task<bool> CheckAndRequestCameraPermission()
        {
            // Stays false unless the check or the request returns Granted, and an exception also
            // leaves it false.
            bool result = false;
            try
            {
                result = await CheckCameraPermission();
                if (!result)
                {
                    result = await RequestCameraPermission();
                }
            }
            catch (Exception ex)
            {
                // No category is passed, so the failure is logged at the default Debug level.
                _loggerService.Log(ex.ToString());
            }
            return result;
        }

        public async Task<bool> CheckAndRequestReadStoragePermission()
        {
            bool result = false;
            try
            {
                // Uses the same check-then-request order as the camera method, applied to read
                // access to storage.
                result = await CheckReadStoragePermission();
                if (!result)
                {
                    result = await RequestReadStoragePermission();
                }
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString());
            }
            return result;
        }

        public async Task<bool> CheckAndRequestWriteStoragePermission()
        {
            bool result = false;
            try
            {
                // Uses the same order again for write access to storage, with the same false
                // result on any failure.
                result = await CheckWriteStoragePermission();
                if (!result)
                {
                    result = await RequestWriteStoragePermission();
                }
            }
            catch (Exception ex)
            {
                _loggerService.Log(ex.ToString());
            }
            return result;
        }

        public async Task<bool> CheckCameraPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            // Every status other than Granted maps to false, including statuses where a later
            // request could still succeed.
            return PermissionStatus.Granted == status;
        }

        public async Task<bool> CheckReadStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            return PermissionStatus.Granted == status;
        }

        public async Task<bool> CheckWriteStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            return PermissionStatus.Granted == status;
        }

        /// <summary>
        /// Shows the request only after CheckCameraPermission has reported false from the combined
        /// method.
        /// </summary>
        private async Task<bool> RequestCameraPermission()
        {
            var status = await Permissions.RequestAsync<Permissions.Camera>();
            return PermissionStatus.Granted == status;
        }

        private async Task<bool> RequestReadStoragePermission()
        {
            var status = await Permissions.RequestAsync<Permissions.StorageRead>();
            return PermissionStatus.Granted == status;
        }

        private async Task<bool> RequestWriteStoragePermission()
        {
            var status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            return PermissionStatus.Granted == status;
        }
    }
}
