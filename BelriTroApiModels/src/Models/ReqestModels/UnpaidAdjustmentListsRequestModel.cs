using System.ComponentModel.DataAnnotations;
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

    /// <summary>
    /// 未払い(精算)駐車場情報のリスト取得のリクエスト
    /// </summary>
    public class UnpaidAdjustmentListsRequestModel
    {
        /// <summary>
        /// 駐車場ID
        /// </summary>
        [CustomRequired]
        public int ParkingId { get; set; }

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
        /// 表示件数 1～10まで
        /// </summary>
        [CustomRequired]
        [Range(1, 10)]
        public int ViewNumber { get; set; }
        /// <summary>
        /// ページ番号 1～
        /// </summary>
        [CustomRequired]
        [Range(1, int.MaxValue)]
        public int PageNumber { get; set; }
    }
