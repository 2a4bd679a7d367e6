using System;
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 支払い・領収書発行検索結果モデル
    /// </summary>
    public class PaymentSearchResultViewModel
    {
        /// <summary>
        /// 入庫日
        /// </summary>
        public DateTime EntrantDate { get; set; }

        /// <summary>
        /// 入庫ID
        /// </summary>
        public int EntrantId { get; set; }

        /// <summary>
        /// ナンバープレート情報
        /// </summary>
        public LicensePlate LicensePlate { get; set; }

        /// <summary>
        /// 入庫時間
        /// </summary>
        public DateTime EntrantTime { get; set; }

        /// <summary>
        /// 利用時間
        /// </summary>
        public TimeSpan UtilizationTime { get; set; }

        /// <summary>
        /// 値段
        /// </summary>
        public int Price { get; set; }
    }
}
