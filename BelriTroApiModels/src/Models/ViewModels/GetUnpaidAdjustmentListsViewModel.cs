namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 未払(精算)駐車場データのリスト取得返却モデル
    /// </summary>
    public class GetUnpaidAdjustmentListsViewModel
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
        /// 加算された総支払額
        /// </summary>
        public decimal TotalPayArrears { get; set; }

        /// <summary>
        /// 合計となった未払い駐車場データの数
        /// </summary>
        public int TotalUnpaidCount { get; set; }

        /// <summary>
        /// 検索結果
        /// </summary>
        public UnpaidDataViewModelV5[] UnpaidLists { get; set; }
    }
}
