// Stands in for Android.Graphics (Mono.Android): decoding, scaling and compressing bitmaps,
// handed on to SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class BitmapFactory
    {
        public class Options
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; private set; }

            public int OutHeight { get; private set; }

            internal void SetOut(int width, int height)
            {
                OutWidth = width;
                OutHeight = height;
            }
        }

        /// <summary>
        /// Decodes an image; with InJustDecodeBounds only its size is read into the options and
        /// null comes back. InSampleSize (rounded down to a power of two) divides both sides.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using var codec = SKCodec.Create(new MemoryStream(data, offset, length));
            if (codec == null)
            {
                // Leaves OutWidth and OutHeight unset in this stub. Android sets them to -1 when
                // decoding fails.
                return null;
            }
            if (opts?.InJustDecodeBounds == true)
            {
                opts.SetOut(codec.Info.Width, codec.Info.Height);
                return null;
            }
            var decoded = SKBitmap.Decode(codec);
            if (decoded == null)
            {
                return null;
            }
            var sample = 1;
            while (sample * 2 <= (opts?.InSampleSize ?? 1))
            {
                sample *= 2;
            }
            if (sample > 1)
            {
                var sampled = decoded.Resize(new SKImageInfo(Math.Max(1, decoded.Width / sample), Math.Max(1, decoded.Height / sample)), SKFilterQuality.Medium);
                decoded.Dispose();
                decoded = sampled;
            }
            opts?.SetOut(decoded.Width, decoded.Height);
            return new Bitmap(decoded);
        }
    }

    public class Bitmap : IDisposable
    {
        private readonly SKBitmap _bitmap;

        internal Bitmap(SKBitmap bitmap) => _bitmap = bitmap;

        public int Width => _bitmap.Width;

        public int Height => _bitmap.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
            => new Bitmap(src._bitmap.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKFilterQuality.High : SKFilterQuality.None));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(_bitmap);
            using var encoded = image.Encode(format.Format, quality);
            if (encoded == null)
            {
                return false;
            }
            encoded.SaveTo(stream);
            return true;
        }

        public void Dispose() => _bitmap.Dispose();

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);

            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);

            internal SKEncodedImageFormat Format { get; }

            private CompressFormat(SKEncodedImageFormat format) => Format = format;
        }
    }

    /// <summary>
    /// An ARGB colour, as Window.SetStatusBarColor takes it.
    /// </summary>
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb) => _argb = argb;

        public int ToArgb() => _argb;
    }
}
