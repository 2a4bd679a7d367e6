using System;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 駐車場料金返却モデル
    /// </summary>
    public class ParkingFeeViewModelV4
    {
        /// <summary>
        /// 口座 入庫日時（入庫時間）
        /// </summary>
        public DateTime EntrantTime { get; set; }
        /// <summary>
        /// チェックアウト日時（精算時間）
        /// </summary>
        public DateTime CheckoutTime { get; set; }
        /// <summary>
        /// 利用時間(n時間mm分)
        /// </summary>
        public string UtilizationTime { get; set; }
        /// <summary>
        /// 駐車料金
        /// </summary>
        public double ParkingFee { get; set; }
        /// <summary>
        /// 画像キー
        /// </summary>
        public string ImageKey { get; set; }
        /// <summary>
        /// 陸事
        /// </summary>
        public string Place { get; set; }
        /// <summary>
        /// 分類番号
        /// </summary>
        public string ClassNumber { get; set; }
        /// <summary>
        /// かな
        /// </summary>
        public string Kana { get; set; }
        /// <summary>
        /// 一連ナンバー(OCR変換後)
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 表示用の一連ナンバー。なければNumberと同値。
        /// </summary>
        public string DisplayNumber { get; set; }

        /// <summary>
        /// サービス料金
        /// </summary>
        public double ServiceToll { get; set; }
        /// <summary>
        /// サービス料金フラグ
        /// 0：通常料金
        /// 1：最大料金
        /// </summary>
        public bool MaxTollFlag { get; set; }
        /// <summary>
        /// サービス料金適用に使ったサービス券の枚数
        /// </summary>
        public int NumberOfServiseTicket { get; set; }
        /// <summary>
        /// サービス料金適用時間(n時間mm分)
        /// </summary>
        public int ServiceMinutes { get; set; }

        /// <summary>
        /// true:出庫/精算済み
        /// false:それ以外
        /// </summary>
        public bool CheckoutFlag { get; set; }

        /// <summary>
        /// サービス券エラーメッセージ
        /// </summary>
        public string ServiceErrorMessage { get; set; }

        /// <summary>
        /// 出庫情報登録状態
        /// </summary>
        public string CheckoutUpdateInfo { get; set; }
    }
}
