using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// アカウント作成リクエスト
    /// </summary>
    public class AccountCreateReqestModel
    {
        /// <summary>
        /// メールアドレス
        /// </summary>
        [CustomRequired]
        [EmailAddress]
        public string MailAddress { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        [CustomRequired]
        [Password]
        public string Password { get; set; }
    }
}
