namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// GMO決済状況確認返却モデル
    /// </summary>
    public class GmoStatusModel
    {
        /// <summary>
        /// GMO決済状況確認返却モデル
        /// </summary>
        public string OrderID { get; set; }
        /// <summary>
        /// GMO決済状況確認返却モデル
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// GMO決済状況確認返却モデル
        /// </summary>
        public string JobCd { get; set; }
        /// <summary>
        /// GMO決済状況確認返却モデル
        /// </summary>
        public string PayType { get; set; }
    }
}
