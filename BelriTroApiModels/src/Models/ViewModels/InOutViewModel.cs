using System;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 入出庫情報
    /// </summary>
    public class InOutViewModel
    {
        /// <summary>
        /// 車室Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 入庫時間
        /// </summary>
        public DateTime? EntrantTime { get; set; }
        /// <summary>
        /// 出庫(精算)時間
        /// </summary>
        public DateTime? ExitTime { get; set; }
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
        /// 車番
        /// </summary>
        public string CarNumber { get; set; }
        /// <summary>
        /// 表示用車番
        /// </summary>
        public string DisplayCarNumber { get; set; }
    }
}
