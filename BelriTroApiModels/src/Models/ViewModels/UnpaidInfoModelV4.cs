using System;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 未払い情報取得結果
    /// </summary>
    public class UnpaidInfoModelV4
    {
        /// <summary>
        /// 未払い情報ID
        /// </summary>
        public int UnpaidId { get; set; }

        /// <summary>
        /// 画像キー
        /// </summary>
        public string ImageKey { get; set; }

        /// <summary>
        /// 入庫日
        /// </summary>
        public DateTime EntrantDte { get; set; }

        /// <summary>
        /// 入庫No
        /// </summary>
        public int EntrantNo { get; set; }

        /// <summary>
        /// 駐車料金
        /// </summary>
        public double ParkingFee { get; set; }

        /// <summary>
        /// 駐車場ID
        /// </summary>
        public int ParkingId { get; set; }

        /// <summary>
        /// 発生ストアID
        /// </summary>
        public int OccurredStoreId { get; set; }

        /// <summary>
        /// 発生ストアID 変換後
        /// </summary>
        public int OccurredStoreIdConvert3To1 { get; set; }
    }
}
