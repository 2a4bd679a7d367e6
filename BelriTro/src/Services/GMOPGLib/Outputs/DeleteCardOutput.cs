/*
 * Result of deleting a registered card: the card's sequence and any error code and error details.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// カード削除の結果
    /// </summary>
    public class DeleteCardOutput
    {
        public string CardSeq { get; set; }
        public string ErrCode { get; set; }
        public string ErrInfo { get; set; }
    }
}
