/*
 * Result of starting a Merpay payment: the order id and the start URL.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// メルペイ決済の結果
    /// </summary>
    public class ExecTranMerpayOutput
    {
        public string OrderID { get; set; }
        public string StartURL { get; set; }
    }
}
