/*
 * Wraps a byte array bound from XAML in an ImageSource, and inputs that are not byte[] give null.
 * ConvertBack always throws, so only one-way bindings can use this converter.
 */
using System;
using System.Globalization;
using Prism;
using BelriTro.Models;
using BelriTro.Services;
using Xamarin.Forms;

namespace BelriTro.Converters
{
    /// <summary>
    /// Byte配列からImageSourceに変換するコンバータ
    /// </summary>
    public class ByteImageConverter : IValueConverter
    {
        private static ILoggerService Logger { get; } = (ILoggerService)PrismApplicationBase.Current.Container.Resolve(typeof(ILoggerService));
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource imageSource = null;
            try
            {
                if (value is byte[] image)
                {
                    // The factory builds a new MemoryStream over the same array on each call, so
                    // every load reads from position zero.
                    imageSource = ImageSource.FromStream(() =>
                    new System.IO.MemoryStream(image));
                }
            }
            catch (Exception e)
            {
                Logger.Log($"オブジェクトを型に変換できませんでした: Type= {targetType} \n{e}",
                    Category.Debug);
            }
            return imageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
