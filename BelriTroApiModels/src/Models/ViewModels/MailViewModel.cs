namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// メール住所返却モデル
    /// </summary>
    public class MailViewModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// メールアドレス
        /// </summary>
        public string MailAddress { get; set; }
        /// <summary>
        /// メールアドレス種類
        /// </summary>
        public Constants.MailKind Kind { get; set; }
    }
}
