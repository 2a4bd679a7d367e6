using System;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 領収書再発行のリクエスト
    /// </summary>
    public class IssueReceiptRetryReqestModel
    {
        /// <summary>
        /// 領収書発行情報
        /// </summary>
        public IssueReceiptReqestModel ReqModel { get; set;}
        /// <summary>
        /// メール送信日時
        /// </summary>
        public DateTime SendTime { get; set;}
        /// <summary>
        /// 領収書文字列
        /// </summary>
        public string ReceiptText { get; set;}
        /// <summary>
        /// メールを送信しない
        /// </summary>
        public bool LocalOnly { get; set;}
    }
}
