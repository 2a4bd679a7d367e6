namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 入出庫情報取得結果(商品区分指定)
    /// </summary>
    public class InoutPageViewModelV2
    {
        /// <summary>
        /// 最大ページ数
        /// </summary>
        public int MaxPageNumber { get; set; } = 1;
        /// <summary>
        /// 現在のページ番号
        /// </summary>
        public int PageNumber { get; set; } = 1;

        /// <summary>
        /// 検索結果
        /// </summary>
        public InOutViewModel[] InOutViews { get; set; }

        /// <summary>
        /// 入出庫履歴照会可能期間をご案内する場合にtrue
        /// </summary>
        public bool TimeSearchGuideFlag { get; set; }

        /// <summary>
        /// 入出庫履歴照会可能期間をご案内する際のメッセージ
        /// </summary>
        public string TimeSearchGuideMessage { get; set; }
    }
}
