/*
 * Cross-platform contract for shrinking encoded image bytes, implemented per platform.
 */
namespace BelriTro.DependencyServices
{
    /// <summary>
    /// 画像の縮小サービス
    /// </summary>
    public interface IImageCompressionService
    {
        byte[] GetResizedImageData(byte[] imageData, string photoType, int maxWidthHeight);
    }
}
