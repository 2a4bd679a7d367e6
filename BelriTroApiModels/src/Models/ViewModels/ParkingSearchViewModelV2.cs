namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 駐車場検索返却モデル(v2用)
    /// </summary>
    public class ParkingSearchViewModelV2
    {
        /// <summary>
        /// 駐車場情報
        /// </summary>
        public ParkingViewModelV2[] Parkings { get; set; }
    }
}
