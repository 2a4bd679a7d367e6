using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriTro.Converters
{
    /// <summary>
    /// 画面幅に対する割合（ConverterParameter）からサイズに変換するコンバータ
    /// </summary>
    public class ImageSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is ignored. For example, parameter "0.4" on a 360-wide screen gives
            // 144.
            return App.ScreenWidth * double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is one-way only and must not be used with TwoWay bindings.
            throw new NotImplementedException();
        }
    }
}
