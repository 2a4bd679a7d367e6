using BelriTroApiModels.Models.ReqestModels;

/// <summary>
/// 駐車場情報取得APIの応答
/// </summary>
namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 駐車場情報
    /// </summary>
    public class ParkingInfoResponse
    {
        /// <summary>
        /// 商品区分種類
        /// </summary>
        public enum ProductType : int
        {
            /// <summary>
            /// デフォルト値
            /// </summary>
            SMART_PARK = 1,

            /// <summary>
            /// デフォルト値外
            /// </summary>
            EZ_PARK = 3
        }

        /// <summary>
        /// 請求書記載の駐車場名
        /// </summary>
        public string NameForInvoice { get; set; }

        /// <summary>
        /// 月極駐車券ありフラグ
        /// </summary>
        public bool HasMonthlyParkingTicket { get; set; }

        /// <summary>
        /// サービス券ありフラグ
        /// </summary>
        public bool HasServiceTicket { get; set; }

        /// <summary>
        /// 適用税率表示文字列
        /// </summary>
        public string ApplicableTaxRateString { get; set; }

        /// <summary>
        /// 適格請求事業者かどうか
        /// </summary>
        /// <value>"1"：適格請求事業者</value>
        public string QualifiedInvoiceIssuer { get; set; }

        /// <summary>
        /// 適格請求書登録番号
        /// </summary>
        /// <value>適格請求事業者の登録番号</value>
        public string QualifiedInvoiceRegistrationNumber { get; set; }

        /// <summary>
        /// 商品区分ID 1：デフォルト値SMART_PARK、3：デフォルト値外EZ_PARK
        /// 半角英数３桁
        /// </summary>
        public int ProductId { get; set; }
    }

}
