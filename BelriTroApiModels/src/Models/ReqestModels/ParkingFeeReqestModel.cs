namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 料金データ返却モデル
    /// </summary>
    public class ParkingFeeReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }
        /// <summary>
        /// 車室Key
        /// </summary>
        public string Key { get; set; }
    }
}
