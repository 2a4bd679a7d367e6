using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 確認コードリクエスト
    /// </summary>
    public class ConfirmCodeReqestModel
    {
        /// <summary>
        /// メールアドレス
        /// </summary>
        [CustomRequired]
        [EmailAddress]
        public string MailAddress { get; set; }
    }
}
