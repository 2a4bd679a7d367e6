/*
 * Result of a card payment, holding only the order id.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// カード決済の結果
    /// </summary>
    public class ExecTranOutput
    {
        public string OrderID { get; set; }
    }
}
