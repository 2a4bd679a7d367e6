using System;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 支払い履歴の取得返却モデル
    /// </summary>
    public class GetPaymentHistoryViewModel
    {
        /// <summary>
        /// 照会開始日ガイド文言 履歴日付が約２か月前まで（3か月目含まず）で取得仕切れなかった場合に格納しレスポンス
        /// </summary>
        public string HistoryStartDateMessage { get; set; }
        /// <summary>
        /// 検索結果
        /// </summary>
        public GetPaymentHistory[] PaymentHistories { get; set; }
    }

    /// <summary>
    /// 支払い履歴
    /// </summary>
    public class GetPaymentHistory
    {
        /// <summary>
        /// 履歴ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 処理年月日
        /// </summary>
        public DateTime ProcessDate { get; set; }
        /// <summary>
        /// 駐車場名
        /// </summary>
        public string ParkingName { get; set; }
        /// <summary>
        /// 支払方法
        /// </summary>
        public string PayMethod { get; set; }
        /// <summary>
        /// 金額
        /// </summary>
        public long Amount { get; set; }

    }
}
