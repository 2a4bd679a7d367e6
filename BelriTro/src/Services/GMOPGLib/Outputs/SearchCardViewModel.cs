/*
 * Wraps the array of registered cards that a card search returns.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// 登録カードの検索結果
    /// </summary>
    public class SearchCardViewModel
    {
        public SearchCardOutput[] Results { get; set; }
    }
}
