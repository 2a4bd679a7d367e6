namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 表示項目返却Model
    /// </summary>
    public class HelpMeContactCheckItemViewModel
    {
        /// <summary>
        /// 表示優先順位
        /// </summary>
        public uint Priority { get; set; }
        /// <summary>
        /// 表示項目
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 備考
        /// </summary>
        public string Notice { get; set; }
    }
}
