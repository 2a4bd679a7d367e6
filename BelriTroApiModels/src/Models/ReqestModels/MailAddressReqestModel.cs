using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// メールアドレス単体リクエスト
    /// </summary>
    public class MailAddressReqestModel
    {
        /// <summary>
        /// メールアドレス
        /// </summary>
        [EmailAddress]
        public string MailAddress { get; set; }
    }
}
