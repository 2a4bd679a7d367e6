/*
 * Result of starting a LINE Pay payment: the order id and the start URL.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// LINE Pay決済の結果
    /// </summary>
    public class ExecTranLinepayOutput
    {
        public string OrderID { get; set; }
        public string StartURL { get; set; }
    }
}
