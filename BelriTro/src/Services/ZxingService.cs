/*
 * Reads one barcode or QR code from encoded image bytes. SkiaSharp decodes the image, and a BGRA
 * copy of it supplies raw pixels to ZXing. The decoded text is returned, or an empty string when
 * the image can't be decoded or no code is found.
 */
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using ZXing;

namespace BelriTro.Services
{
    /// <summary>
    /// 画像のバーコードを読み取るサービス（読み取る種類はQR読み取り画面と同じ）
    /// </summary>
    public class ZxingService : IZxingService
    {
        public string GetDecodedValue(byte[] imageData)
        {
            // The copy to Bgra8888 fixes the pixel layout, so the luminance source below can read
            // the bytes as BGRA32 whatever format the image decoded to.
            using (var decoded = SKBitmap.Decode(new MemoryStream(imageData)))
            using (var bitmap = decoded?.Copy(SKColorType.Bgra8888))
            {
                if (bitmap == null)
                {
                    return "";
                }
                // Auto-rotation, the harder search and inverted images widen what is found, and
                // only the six listed formats are tried.
                var reader = new BarcodeReaderGeneric
                {
                    AutoRotate = true,
                    Options =
                    {
                        TryHarder = true,
                        TryInverted = true,
                        PossibleFormats = new List<BarcodeFormat>
                        {
                            BarcodeFormat.QR_CODE,
                            BarcodeFormat.CODE_39,
                            BarcodeFormat.CODE_128,
                            BarcodeFormat.CODABAR,
                            BarcodeFormat.ITF,
                            BarcodeFormat.UPC_A
                        }
                    }
                };
                var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                return reader.Decode(source)?.Text ?? "";
            }
        }
    }
}
