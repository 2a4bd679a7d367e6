/*
 * Holds the sequence that identifies which registered card to delete.
 */
namespace BelriTro.Services.GMOPGLib.Inputs
{
    /// <summary>
    /// 登録カードの削除
    /// </summary>
    public class DeleteCardInput
    {
        public string CardSeq { get; set; }
    }
}
