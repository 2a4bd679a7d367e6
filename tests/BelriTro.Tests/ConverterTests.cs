/*
 * Calls each converter's Convert with the invariant culture, a target type of object and no
 * parameter, and compares what it returns. NullToVisibleConverter gives false for null and for
 * empty text and true for anything else; DisplayCarNumberConverter splits a four-digit number with
 * a hyphen.
 */
using System.Globalization;
using BelriTro.Converters;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// The converters that show or hide parts of the pages and write the car number.
    /// </summary>
    public class ConverterTests
    {
        private static object Convert(Xamarin.Forms.IValueConverter converter, object value)
            => converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

        [Fact]
        public void NullToVisibleHidesNullAndEmptyText()
        {
            var converter = new NullToVisibleConverter();
            Assert.Equal(false, Convert(converter, null));
            Assert.Equal(false, Convert(converter, ""));
            Assert.Equal(true, Convert(converter, "詳しくはこちら"));
            Assert.Equal(true, Convert(converter, new object()));
        }

        [Fact]
        public void DisplayCarNumberSplitsFourDigitsAndLeavesPaddedNumbers()
        {
            var converter = new DisplayCarNumberConverter();
            Assert.Equal("12-34", Convert(converter, "1234"));
            // A number already padded with ・ comes back as it was.
            Assert.Equal("・123", Convert(converter, "・123"));
        }
    }
}
