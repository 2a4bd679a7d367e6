namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 料金表画像取得APIリクエスト
    /// </summary>
    public class GetImageByUrlReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }

        /// <summary>
        /// S3署名付き取得用URL
        /// </summary>
        public string Url { get; set; }
    }
}
