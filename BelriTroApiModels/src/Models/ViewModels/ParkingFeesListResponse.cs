namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 料金表取得API
    /// </summary>
    public class ParkingFeesListResponse
    {
        /// <summary>
        /// Basic認証付きS3ファイルの署名付きURL
        /// </summary>
        public string Url { get; set; }
    }
}
