/*
 * Scanned card data. The Android renderer fills the number, expiry and name, but leaves Cvv unset.
 */
namespace BelriTro.Models
{
    /// <summary>
    /// カードの読み取り結果
    /// </summary>
    public class CreditCardModel
    {
        public string CardNumber { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
        public string Cvv { get; set; }
        public string CardholderName { get; set; }
    }
}
