/*
 * Shrinks encoded image bytes so their longer edge fits maxWidthHeight and re-encodes them as PNG
 * or JPEG, returning the input unchanged when it already fits. A bounds-only decode supplies the
 * dimensions, CalculateInSampleSize turns them into a power-of-two sample factor for a cheap
 * reduced decode, and a final filtered scale brings the bitmap to the exact target size.
 */
using System;
using BelriTro.DependencyServices;
using Android.Graphics;
using System.IO;

namespace BelriTro.Droid.DependencyServices
{
    public class ImageCompressionService : IImageCompressionService
    {
        public byte[] GetResizedImageData(byte[] imageData, string photoType, int maxWidthHeight)
        {
            // First decode with inJustDecodeBounds=true to check dimensions            
            BitmapFactory.Options options = new BitmapFactory.Options()
            {
                InJustDecodeBounds = true
            };
            BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);

            float ratio;
            // The longer edge decides the scale.
            int longerEdge = System.Math.Max(options.OutWidth, options.OutHeight);

            if (longerEdge > maxWidthHeight)
                ratio = (float)maxWidthHeight / longerEdge;
            else
                return imageData;


            int newWidth = (int)(options.OutWidth * ratio);
            int newHeight = (int)(options.OutHeight * ratio);

            // Calculate inSampleSize
            options.InJustDecodeBounds = false;
            // For 4000x3000 and a limit of 1000 the target is 1000x750; the factor doubles from 1
            // to 2 to 4, so the decode yields 1000x750 and no extra scaling is needed.
            options.InSampleSize = CalculateInSampleSize(options, newWidth, newHeight);

            // Decode bitmap with inSampleSize set           
            Bitmap resizedBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
            // A failed decode yields null, which is returned in place of image bytes.
            if (resizedBitmap == null)
                return null;

            // A power-of-two factor rarely lands exactly on the target, so the sampled bitmap is
            // scaled the rest of the way with filtering.
            if (newWidth != resizedBitmap.Width || newHeight != resizedBitmap.Height)
            {
                // The sampled bitmap is released once its scaled copy exists.
                using (var sampledBitmap = resizedBitmap)
                {
                    resizedBitmap = Bitmap.CreateScaledBitmap(sampledBitmap, newWidth, newHeight, true);
                }
            }

            // Only the exact string ".png" selects PNG; any other value, including ".PNG",
            // produces JPEG.
            Bitmap.CompressFormat format = photoType == ".png" ? Bitmap.CompressFormat.Png : Bitmap.CompressFormat.Jpeg;
            byte[] result = null;
            using (MemoryStream stream = new MemoryStream())
            {
                resizedBitmap.Compress(format, 100, stream);
                result = stream.ToArray();
            }

            resizedBitmap?.Dispose();

            return result;
        }

        int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                while (halfHeight / inSampleSize >= reqHeight
                       && halfWidth / inSampleSize >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }
    }
}
