using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// メールアドレス変更リクエスト
    /// </summary>
    public class ChangeEmailReqestModel
    {
        /// <summary>
        /// メールアドレス
        /// </summary>
        [EmailAddress]
        public string MailAddress { get; set; }

        /// <summary>
        /// 確認コード
        /// </summary>
        [Required]
        public string ConfirmCode { get; set; }
    }
}
