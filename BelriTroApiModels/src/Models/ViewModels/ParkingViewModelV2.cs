namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 駐車場返却モデル (v2)
    /// </summary>
    /// <seealso cref="BelriTroApiModels.Models.ViewModels.ParkingViewModel"/>
    public class ParkingViewModelV2
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 駐車場名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 当該駐車場での領収書対応
        /// true:領収書の対応可能
        /// false:領収書の対応不可能
        /// </summary>
        public bool SupportFlag { get; set; }

        /// <summary>
        /// メンテナンスフラグ
        /// </summary>
        public bool MaintenanceFlag { get; set; }

        /// <summary>
        /// メンテナンス時メッセージ
        /// </summary>
        public string MaintenanceMessage { get; set; }
    }
}
