/*
 * Lets permission-checking code start the camera on whichever page implements this.
 */
namespace BelriTro.Events
{
    /// <summary>
    /// カメラの権限確認後にカメラを初期化するページ
    /// </summary>
    public interface ICameraPermissionExecutor
    {
        void InitCamera();
    }
}
