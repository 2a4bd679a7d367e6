namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 画像リクエスト
    /// </summary>
    public class ImageReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }

        /// <summary>
        /// 画像キー
        /// </summary>
        public string ImageKey { get; set; }
    }
}
