/*
 * Declares permission checks for the camera and for reading and writing storage, each returning a
 * bool.
 */
using System.Threading.Tasks;

namespace BelriTro.Services
{
    /// <summary>
    /// カメラ・メディアの認可確認サービス
    /// </summary>
    public interface IMediaAuthService
    {
        Task<bool> CheckAndRequestCameraPermission();
        Task<bool> CheckAndRequestReadStoragePermission();
        Task<bool> CheckAndRequestWriteStoragePermission();
    }
}
