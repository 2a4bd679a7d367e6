/*
 * Holds one push notification history entry for a list, with the sent data and some row state such
 * as the background color and whether it is the newest entry.
 */
using System;
using BelriTro.Common;
using Xamarin.Forms;

namespace BelriTro.Models
{
    /// <summary>
    /// プッシュ通知履歴
    /// </summary>
    public class PushHistoryModel
    {
        public ulong Id { get; set; }
        public PushType PushType { get; set; }
        public DateTime SendDateTime { get; set; }
        /// <summary>
        /// Shown with the entry unless IsTargetRegion is set.
        /// </summary>
        public string ParkingName { get; set; }
        public string PushTitle { get; set; }
        public string PushBody { get; set; }
        public string PushUrl { get; set; }
        public bool IsCanBeOpened { get; set; }

        /// <summary>最新の通知か</summary>
        public bool IsLatestData { get; set; }

        /// <summary>行の背景色</summary>
        public Color ItemColor { get; set; }

        /// <summary>地域向けの通知か（駐車場名を表示しない）</summary>
        public bool IsTargetRegion { get; set; }
    }
}
