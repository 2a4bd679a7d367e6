using System.Collections.Generic;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// お問い合わせ項目表示の戻り値
    /// </summary>
    public class HelpMeContactItemViewModel
    {
        /// <summary>
        /// お問い合わせ項目リスト
        /// </summary>
        public IEnumerable<HelpMeContactItem> Items { get; set; }
    }
}
