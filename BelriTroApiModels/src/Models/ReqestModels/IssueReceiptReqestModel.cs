using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels
{
    /// <summary>
    /// 領収書発行のリクエスト
    /// </summary>
    public class IssueReceiptReqestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }
        /// <summary>
        /// GMOの注文ID
        /// </summary>
        public string OrderID { get; set; }
        /// <summary>
        /// 領収書に表示される駐車場名
        /// </summary>
        public string ReceiptParkingName { get; set; }
        /// <summary>
        /// 入庫時間（結果にも変化ないが必須とする）
        /// yyyyMMddHHmmssで指定
        /// </summary>
        public string EntrantTime { get; set; }
        /// <summary>
        /// 精算時間
        /// yyyyMMddHHmmssで指定
        /// </summary>
        public string SettlementTime { get; set; }
        /// <summary>
        /// 決済額（結果にも変化ないが必須とする）
        /// </summary>
        public int Amount { get; set; }
        /// <summary>
        /// ナンバープレート情報
        /// </summary>
        public string RegistrationNumber { get; set; }
        /// <summary>
        /// 一連指定番号を分割せず一続きの入力文字列で入力する
        /// </summary>
        public string CarNumber { get; set; }
        /// <summary>
        /// 宛名
        /// </summary>
        public string BillingAddress { get; set; }

        /// <summary>
        /// 適用税率表示文字列
        /// </summary>
        public string ApplicableTaxRateString { get; set; }

        /// <summary>
        /// 宛先メールアドレス
        /// </summary>
        [CustomRequired]
        [EmailAddress]
        public string MailAddress { get; set; }

        /// <summary>
        /// 画像キー
        /// </summary>
        public string ImageKey { get; set; }
    }
}
