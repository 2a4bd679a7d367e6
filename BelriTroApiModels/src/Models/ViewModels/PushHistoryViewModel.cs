using System;
using BelriTroApiModels.Models.ReqestModels;

namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// プッシュ通知履歴返却モデル
    /// </summary>
    public class PushHistoryViewModel
    {
        /// <summary>
        /// プッシュ配信履歴
        /// </summary>
        public PushHistory[] PushHistories { get; set; }
    }

    /// <summary>
    /// プッシュ履歴返却部品
    /// </summary>
    public class PushHistory
    {
        /// <summary>
        /// プッシュ配信履歴ID
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// プッシュ通知種別
        /// </summary>
        public sbyte PushType { get; set; }

        /// <summary>
        /// プッシュ送信日時
        /// </summary>
        public DateTime SendDateTime { get; set; }

        /// <summary>
        /// 駐車場名称
        /// </summary>
        public string ParkingName { get; set; }

        /// <summary>
        /// プッシュタイトル
        /// </summary>
        public string PushTitle { get; set; }

        /// <summary>
        /// プッシュＢＯＤＹ
        /// </summary>
        public string PushBody { get; set; }

        /// <summary>
        /// プッシュURL
        /// </summary>
        public string PushUrl { get; set; }

        /// <summary>
        /// 領収書の再発行ができるかどうか
        /// </summary>
        public bool IsCanBeOpened { get; set; }
    }

}
