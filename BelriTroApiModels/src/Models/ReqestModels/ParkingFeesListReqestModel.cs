using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 料金表取得APIのリクエスト
    /// </summary>
    public class ParkingFeesListReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        [CustomRequired]
        public int ParkingId { get; set; }
    }
}
