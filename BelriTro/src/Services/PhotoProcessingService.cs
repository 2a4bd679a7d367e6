/*
 * Makes new SKBitmaps from an input bitmap: a crop defined by fractional bounds, a 90-degree
 * clockwise rotation, or a 2x enlargement. Each method allocates a new bitmap, draws the source
 * into it through an SKCanvas that is disposed before returning, and leaves the input bitmap
 * unchanged.
 */
using SkiaSharp;
namespace BelriTro.Services
{
    class PhotoProcessingService : IPhotoProcessingService
    {
        public PhotoProcessingService()
        {
        }

        public SKBitmap GetCroppedBitmap(SKBitmap bitmap, float verticalStart, float verticalEnd, float horizontalStart, float horizontalEnd)
        {
            var fullSkRect = new SKRect(0f, 0f, bitmap.Width, bitmap.Height);
            // The full rect starts at 0,0, so the 0.9f and 0.2f terms are always zero and each
            // edge is its fraction times the width or height. For a 1000x800 bitmap, horizontal
            // 0.25–0.75 and vertical 0.1–0.6 give left 250, right 750, top 80 and bottom 480.
            float left = 0.9f * fullSkRect.Left + horizontalStart * fullSkRect.Right;
            float top = 0.9f * fullSkRect.Top + verticalStart * fullSkRect.Bottom;
            float right = 0.2f * fullSkRect.Left + horizontalEnd * fullSkRect.Right;
            float bottom = 0.2f * fullSkRect.Top + verticalEnd * fullSkRect.Bottom;

            var cropSize = new SKRect(left, top, right, bottom);
            // The sizes are truncated to int, so the crop above becomes a 500x400 bitmap, and the
            // source region is drawn scaled into that size.
            var croppedBitmap = new SKBitmap((int)cropSize.Width, (int)cropSize.Height);
            var targetSKRect = new SKRect(0, 0, cropSize.Width, cropSize.Height);
            var sourceSKRect = new SKRect(cropSize.Left, cropSize.Top, cropSize.Right, cropSize.Bottom);

            using (var canvas = new SKCanvas(croppedBitmap))
            {
                canvas.DrawBitmap(bitmap, sourceSKRect, targetSKRect);
            }

            return croppedBitmap;
        }

        public SKBitmap GetRotatedBitmap(SKBitmap bitmap)
        {
            var rotatedBitmap = new SKBitmap(bitmap.Height, bitmap.Width);
            using (var canvas = new SKCanvas(rotatedBitmap))
            {
                canvas.Clear();
                // Translating by the old height and then rotating 90 degrees maps source point (x,
                // y) to (height − y, x), which turns the image clockwise into a bitmap with width
                // and height swapped.
                canvas.Translate(bitmap.Height, 0);
                canvas.RotateDegrees(90);
                canvas.DrawBitmap(bitmap, new SKPoint());
            }

            return rotatedBitmap;
        }

        public SKBitmap GetScaledBitmap(SKBitmap bitmap)
        {
            var scaledBitmap = new SKBitmap(bitmap.Width*2, bitmap.Height*2);
            float scaleFactor = 2;
            using (var canvas = new SKCanvas(scaledBitmap))
            {
                canvas.Clear();
                // Scaling the canvas by 2 draws the source at double size, filling a bitmap
                // allocated at twice each dimension, so 100x50 becomes 200x100.
                canvas.Scale(scaleFactor);
                canvas.DrawBitmap(bitmap, new SKPoint());
            }

            return scaledBitmap;
        }
    }
}
