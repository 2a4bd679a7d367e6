namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// GMOの決済リクエストモデル
    /// </summary>
    public class GmoCardReqestModel
    {
        /// <summary>
        /// GMO決済Token
        /// </summary>
        public string Token { get; set; }
    }
}
