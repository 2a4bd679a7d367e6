/*
 * Declares SkiaSharp bitmap operations: cropping by vertical and horizontal start and end values,
 * rotating and scaling, each returning a bitmap.
 */
using SkiaSharp;

namespace BelriTro.Services
{
    /// <summary>
    /// 写真の加工サービス
    /// </summary>
    public interface IPhotoProcessingService
    {
        SKBitmap GetCroppedBitmap(SKBitmap bitmap, float verticalStart, float verticalEnd, float horizontalStart, float horizontalEnd);
        SKBitmap GetRotatedBitmap(SKBitmap bitmap);
        SKBitmap GetScaledBitmap(SKBitmap bitmap);
    }
}
