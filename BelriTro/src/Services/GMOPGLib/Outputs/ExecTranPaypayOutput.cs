/*
 * Result of starting a PayPay payment: the order id and start URL, together with an access id and
 * a token.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// PayPay決済の結果
    /// </summary>
    public class ExecTranPaypayOutput
    {
        public string OrderID { get; set; }
        public string StartURL { get; set; }
        public string AccessID { get; set; }
        public string Token { get; set; }
    }
}
