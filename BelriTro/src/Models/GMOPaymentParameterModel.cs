/*
 * Holds the two values the payment page needs: the access ID and the token.
 */
namespace BelriTro.Models
{
    /// <summary>
    /// 決済画面のURLに付けるパラメータ
    /// </summary>
    public class GMOPaymentParameterModel
    {
        public string AccessID { get; set; }
        public string Token { get; set; }
    }
}
