namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// GMO由来のエラー情報
    /// </summary>
    public class GMOErrorModel
    {
        /// <summary>
        /// GMOのエラーコード
        /// </summary>
        public string ErrCode { get; set; }

        /// <summary>
        /// GMOのエラー情報
        /// </summary>
        public string ErrInfo { get; set; }
    }
}
