namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 支払い履歴のリクエスト
    /// </summary>
    public class PaymentHistoryReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }
    }
}
