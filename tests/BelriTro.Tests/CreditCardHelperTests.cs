/*
 * Checks how CreditCardHelper formats a saved card. ToCardNoString groups 16 digits as 4-4-4-4, 15
 * as 4-6-5 and 14 as 4-6-4, and with the mask flag stars every group but the last; ten digits or
 * null give null. ToCardExpireString turns YYMM into MM/YY and gives null for empty text.
 */
using BelriTro.Helpers;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// How a saved card is shown: grouped and masked number, expiry as MM/YY.
    /// </summary>
    public class CreditCardHelperTests
    {
        [Fact]
        public void CardNumbersAreGroupedByLengthAndMaskedToTheirLastDigits()
        {
            Assert.Equal("4111 1111 1111 1234", CreditCardHelper.ToCardNoString("4111111111111234"));
            Assert.Equal("**** **** **** 1234", CreditCardHelper.ToCardNoString("4111111111111234", true));
            Assert.Equal("3782 822463 10005", CreditCardHelper.ToCardNoString("378282246310005"));
            Assert.Equal("**** ****** 10005", CreditCardHelper.ToCardNoString("378282246310005", true));
            Assert.Equal("3056 930902 5904", CreditCardHelper.ToCardNoString("30569309025904"));
            Assert.Null(CreditCardHelper.ToCardNoString("4111111111"));
            Assert.Null(CreditCardHelper.ToCardNoString(null));
        }

        [Fact]
        public void ExpiryYyMmIsShownAsMmSlashYy()
        {
            // 2512 is read as year 25 and month 12, giving 12/25.
            Assert.Equal("12/25", CreditCardHelper.ToCardExpireString("2512"));
            Assert.Null(CreditCardHelper.ToCardExpireString(""));
        }
    }
}
