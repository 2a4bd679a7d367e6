using System;
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 支払い履歴返却モデル
    /// </summary>
    public class PaymentHistoryViewModel
    {
        /// <summary>
        /// ナンバープレート情報
        /// </summary>
        public LicensePlate LicensePlate { get; set; }

        /// <summary>
        /// 入庫日
        /// </summary>
        public DateTime EntrantDate { get; set; }

        /// <summary>
        /// 合計
        /// </summary>
        public Single? PayTotal { get; set; }

        /// <summary>
        /// 支払時間
        /// </summary>
        public DateTime PaiedTime { get; set; }
    }
}
