using System;
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 支払い・領収書発行検索リクエスト
    /// </summary>
    public class PaymentSearchReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }

        /// <summary>
        /// ナンバープレート
        /// </summary>
        public LicensePlate LicensePlate { get; set; }

        /// <summary>
        /// 日付
        /// </summary>
        public DateTime DateTime { get; set; }
    }
}
