using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// パスワード変更リクエスト
    /// </summary>
    public class PassChangeReqestModel
    {
        /// <summary>
        /// 古いパスワード
        /// </summary>
        [CustomRequired]
        public string OldPassword { get; set; }

        /// <summary>
        /// 新しいパスワード
        /// </summary>
        [CustomRequired]
        [Password]
        public string NewPassword { get; set; }

        /// <summary>
        /// 新しいパスワード(確認)
        /// </summary>
        [CustomRequired]
        [Password]
        [Compare(nameof(NewPassword))]
        public string ComfirmPassword { get; set; }
    }
}
