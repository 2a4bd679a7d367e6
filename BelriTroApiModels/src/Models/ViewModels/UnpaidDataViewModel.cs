using System;
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 未払い駐車場データ返却モデル
    /// </summary>
    public class UnpaidDataViewModel
    {
        /// <summary>
        /// 駐車場情報
        /// </summary>
        public ParkingViewModel Parking { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }

        /// <summary>
        /// 入庫時間
        /// </summary>
        public DateTime EntrantTime { get; set; }

        /// <summary>
        /// 出庫(精算時間)
        /// </summary>
        public DateTime ExitTime { get; set; }

        /// <summary>
        /// ナンバープレート
        /// </summary>
        public LicensePlate LicensePlate { get; set; }

        /// <summary>
        /// 支払額
        /// </summary>
        public float PayArrears { get; set; }

    }
}
