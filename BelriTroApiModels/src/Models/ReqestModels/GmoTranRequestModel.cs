namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// GMOの後付け認証リクエストモデル
    /// </summary>
    public class GmoTranRequestModel
    {
        /// <summary>
        /// GMO決済Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 金額
        /// </summary>
        public int Amount { get; set; }
    }
}
