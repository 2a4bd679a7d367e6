namespace BelriTro.Models
{
    /// <summary>
    /// メニュー項目
    /// </summary>
    public class MenuItemModel
    {
        /// <summary>遷移先のViewModel名、URLまたは処理名</summary>
        public string PageName { get; set; }

        /// <summary>表示名</summary>
        public string Title { get; set; }

        /// <summary>アイコン</summary>
        public string IconFileName { get; set; }

        /// <summary>ページへ遷移するか</summary>
        public bool HasNavigatePage { get; set; }

        /// <summary>遷移前に最新のアカウント情報を取得するか</summary>
        public bool GetLatestUserInfo { get; set; }

        /// <summary>未読のお知らせマークを表示するか</summary>
        public bool InformationIcon { get; set; }
    }
}
