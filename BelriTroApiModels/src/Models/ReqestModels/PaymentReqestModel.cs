using System;
using System.Collections.Generic;
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 支払い・領収書発行リクエスト
    /// </summary>
    public class PaymentReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }

        /// <summary>
        /// 入庫日
        /// </summary>
        public DateTime EntrantDate { get; set; }

        /// <summary>
        /// 入庫ID
        /// </summary>
        public int EntrantId { get; set; }

        /// <summary>
        /// 割引サービス情報
        /// </summary>
        public IEnumerable<DiscountService> DiscountServices { get; set; }

        /// <summary>
        /// 支払い方法　<see cref="BelriTroApiModels.Constants.PayMethod"/>
        /// </summary>
        public int PaymentMethod { get; set; }
    }
}
