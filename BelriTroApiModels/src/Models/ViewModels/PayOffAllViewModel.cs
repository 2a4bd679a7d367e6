namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 支払完了返却モデル
    /// </summary>
    public class PayOffAllViewModel
    {
        /// <summary>
        /// 駐車料金（本日分）
        /// </summary>
        public double ParkingFeeToday { get; set; }
        /// <summary>
        /// 支払いが必要かのフラグ
        /// All0だとfalse
        /// </summary>
        public bool isMustPay { get; set; }
    }
}
