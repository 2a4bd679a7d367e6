/*
 * Negates a bool in both directions so a binding can show the opposite of a flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriTro.Converters
{
    /// <summary>
    /// Boolのコンバータークラス
    /// </summary>
    public class BooleanReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                return !b;
            }
            // Null or a non-bool value gives false, not true.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                return !b;
            }
            return false;
        }
    }
}
