namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// お問い合わせ項目表示モデル(お問い合わせ項目取得の戻り値用)
    /// </summary>
    public class HelpMeContactItem
    {
        /// <summary>
        /// 優先順位
        /// </summary>
        public uint Priority { get; set; }
        /// <summary>
        /// 表示項目
        /// </summary>
        public string Item { get; set; }
        /// <summary>
        /// サービス券テキスト表示フラグ
        /// </summary>
        public bool ServiceTicketViewFlag { get; set; }
        /// <summary>
        /// 長期利用車表示フラグ
        /// </summary>
        public bool LongTermUseViewFlag { get; set; }
        /// <summary>
        /// 入庫日時表示フラグ
        /// </summary>
        public bool InTimeViewFlag { get; set; }
        /// <summary>
        /// 車番表示フラグ
        /// </summary>
        public bool CarNumberViewFlag { get; set; }
        /// <summary>
        /// サービス券画像表示フラグ
        /// </summary>
        public bool ServiceTicketPhotoViewFlag { get; set; }
    }
}
