namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// エラーModel
    /// </summary>
    public class ErrorModel
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        public int Code { get; set; }
    }
}
