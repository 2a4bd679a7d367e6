namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// ファイルデータのレスポンス
    /// </summary>
    public class FileDataResponse
    {
        /// <summary>
        /// base64データ
        /// </summary>
        public string? Data { get; set; }
    }
}
