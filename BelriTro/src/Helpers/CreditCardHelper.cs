/*
 * Formats card numbers and expiry strings for display, joining groups with separators from
 * Common.Constants. A card number can first be masked so only its last digits show, and is then
 * split by length: 16 digits as 4-4-4-4, 15 as 4-6-5 and 14 as 4-6-4. Null, empty or other lengths
 * give null.
 */
namespace BelriTro.Helpers
{
    /// <summary>
    /// クレジットカード情報を加工して返すクラス
    /// </summary>
    public static class CreditCardHelper
    {
        /// <summary>
        /// クレジットカード番号を文字列に加工して返します
        /// </summary>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public static string ToCardNoString(string cardNo, bool isMasking = false)
        {
            string cardNoString = null;

            if (!string.IsNullOrEmpty(cardNo))
            {
                var length = cardNo.Length;

                // A 15-digit number keeps 5 digits visible so its whole last group shows, and
                // other lengths keep 4. Masked, "1234567890123456" becomes "************3456".
                var visibleLength = length == 15 ? 5 : 4;

                // Masking keeps the length, so the grouping below still applies. With masking on,
                // the input needs at least visibleLength characters or Substring throws.
                if (isMasking)
                    cardNo = cardNo
                            .Substring(length - visibleLength, visibleLength)
                            .PadLeft(length, '*');

                if (length == 16)
                {
                    cardNoString = cardNo.Substring(0, 4) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(4, 4) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(8, 4) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(12, 4);
                }
                else if(length == 15)
                {
                    //American Express
                    cardNoString = cardNo.Substring(0, 4) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(4, 6) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(10, 5);
                }
                else if (length == 14)
                {
                    cardNoString = cardNo.Substring(0, 4) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(4, 6) + Common.Constants.CARD_NO_SEPARATOR +
                        cardNo.Substring(10, 4);
                }
            }

            return cardNoString;
        }

        /// <summary>
        /// クレジットカードの期限切れ日を文字列に加工して返します
        /// </summary>
        /// <param name="expire"></param>
        /// <returns></returns>
        public static string ToCardExpireString(string expire)
        {
            string cardExpireString = null;

            if (!string.IsNullOrEmpty(expire))
            {
                // Swaps the first two characters with the next two, so "1225" gives "25", the
                // separator, then "12". The input needs at least 4 characters.
                cardExpireString = expire.Substring(2, 2) + Common.Constants.DATE_SEPARATOR +
                    expire.Substring(0, 2);
            }

            return cardExpireString;
        }
    }
}
