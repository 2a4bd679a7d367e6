using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.CustomAttribute;
namespace BelriTroApiModels.Models.ReqestModels;

    /// <summary>
    /// 未払い決済（既存バージョン限定）
    /// </summary>
    public class GmoMemberPayoffReqestModelV5
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        [CustomRequired]
        public int ParkingId { get; set; }

        /// <summary>
        /// 画像キー
        /// </summary>
        [CustomRequired]
        public string ImageKey { get; set; }
        /// <summary>
        /// 駐車料金（合計）
        /// </summary>
        [CustomRequired]
        public double TotalParkingFee { get; set; }
        /// <summary>
        /// サービス料金
        /// </summary>
        public double ServiceToll { get; set; }
        /// <summary>
        /// 未払い駐車場データ
        /// </summary>
        public UnpaidModelV6[] UnpaidInfos { get; set; }

        /// <summary>
        /// 決済カードを示すID
        /// </summary>
        [CustomRequired]
        public string CardSeq { get; set; }

        /// <summary>
        /// 出庫情報登録状態
        /// </summary>
        public string CheckoutUpdateInfo { get; set; }
    }
