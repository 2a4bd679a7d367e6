/*
 * One-way converter that produces a visibility flag. Strings count as present only when non-empty;
 * any other value counts when it is not null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriTro.Converters
{
    /// <summary>
    /// 値があれば表示（true）、nullや空文字なら非表示（false）に変換するコンバータ
    /// </summary>
    public class NullToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Checked first so that an empty string gives false, e.g. "" hides while a boxed 0
            // shows.
            if (value is string text)
            {
                return !string.IsNullOrEmpty(text);
            }
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
