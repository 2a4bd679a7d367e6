/*
 * Turns a Base64 string bound from XAML into an ImageSource, and any other input gives null.
 * Decoding happens inside the stream factory, so it runs each time the image loader opens the
 * stream rather than during Convert. ConvertBack always throws, so only one-way bindings can use
 * this converter.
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
    /// Base64文字列からImageSourceに変換するコンバータ
    /// </summary>
    public class Base64ToImageConverter : IValueConverter
    {
        /// <summary>
        /// Resolved once from the Prism container when the class is first used, so the Prism
        /// application must already exist by then.
        /// </summary>
        private static ILoggerService Logger { get; } = (ILoggerService)PrismApplicationBase.Current.Container.Resolve(typeof(ILoggerService));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource imageSource = null;
            try
            {
                if (value is string encodedImageString)
                {
                    imageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(
                        System.Convert.FromBase64String(encodedImageString)));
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
