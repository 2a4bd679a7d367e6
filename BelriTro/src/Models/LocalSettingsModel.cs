using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTro.Models
{
    /// <summary>
    /// 利用中の情報（アプリ内のみで保持）
    /// </summary>
    public class LocalSettingsModel
    {
        /// <summary>アカウント情報</summary>
        public AccountInfoV2 AccountInfo { get; set; }

        /// <summary>選択した駐車場</summary>
        public ParkingViewModelV2 ParkingModel { get; set; }

        /// <summary>駐車料金</summary>
        public ParkingFeeViewModelV4 ParkingFeeModel { get; set; }

        /// <summary>駐車場の詳細</summary>
        public ParkingInfoResponse ParkingInfoModel { get; set; }

        /// <summary>未精算の駐車料金明細</summary>
        public UnpaidFeeModel UnpaidInfo { get; set; }

        /// <summary>お問い合わせ項目</summary>
        public HelpMeContactItemViewModel ContactItems { get; set; }

        /// <summary>入出庫キー</summary>
        public string InoutKey { get; set; }

        /// <summary>GMOの注文ID</summary>
        public string OrderId { get; set; }

        /// <summary>登録カードの連番</summary>
        public string CardSeq { get; set; }

        /// <summary>決済期限切れか</summary>
        public bool PaymentExpired { get; set; }

        /// <summary>時間検索の案内を表示済みか</summary>
        public bool TimeSearchGuideTryable { get; set; }
    }
}
