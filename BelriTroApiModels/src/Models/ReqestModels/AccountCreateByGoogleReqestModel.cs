using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// アカウント作成リクエスト(Google)
    /// </summary>
    public class AccountCreateByGoogleReqestModel
    {
        /// <summary>
        /// IDトークン
        /// </summary>
        [CustomRequired]
        public string IdToken { get; set; }
    }
    
}
