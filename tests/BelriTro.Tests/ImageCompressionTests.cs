using BelriTro.Droid.DependencyServices;
using SkiaSharp;
using Xunit;

namespace BelriTro.Tests
{
    public class ImageCompressionTests
    {
        private static byte[] Jpeg(int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Gray);
            return bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
        }

        /// <summary>
        /// A photo over the limit comes back scaled so that its longer side is the limit; one
        /// within it comes back as it was.
        /// </summary>
        [Fact]
        public void PhotosOverTheLimitAreScaledDownAndOthersKept()
        {
            var service = new ImageCompressionService();

            using var scaled = SKBitmap.Decode(service.GetResizedImageData(Jpeg(1600, 1200), ".jpg", 600));
            Assert.Equal((600, 450), (scaled.Width, scaled.Height));

            var small = Jpeg(400, 300);
            Assert.Same(small, service.GetResizedImageData(small, ".jpg", 600));
        }
    }
}
