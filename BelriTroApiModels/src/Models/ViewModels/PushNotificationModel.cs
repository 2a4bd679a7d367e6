namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// プッシュ通知情報取得返却モデル
    /// </summary>
    public class PushNotificationModel
    {
        /// <summary>
        /// デバイストークン
        /// </summary>
        public string DeviceToken { get; set; }
        /// <summary>
        /// プッシュ通知サーバー申請時のステータス
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// プッシュサーバー登録時のエンドポイントARN
        /// </summary>
        public string EndpointArn { get; set; }
    }
}
