using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BelriTro.Converters
{
    /// <summary>
    /// 表示用車番をナンバープレートの表記に変換するコンバータ
    /// </summary>
    public class DisplayCarNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Four digits are split in two as on the plate, e.g. "1234" becomes "12-34". Shorter
            // numbers already come padded with dots ("・123") and pass unchanged.
            if (value is string number && number.Length == 4 && number.All(c => c >= '0' && c <= '9'))
            {
                return number.Substring(0, 2) + "-" + number.Substring(2);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is one-way only and must not be used with TwoWay bindings.
            throw new NotImplementedException();
        }
    }
}
