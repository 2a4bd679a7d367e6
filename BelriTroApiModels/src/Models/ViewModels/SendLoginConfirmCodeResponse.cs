namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// ログイン用確認コード送信レスポンスのViewModel
    /// </summary>
    public class SendLoginConfirmCodeResponse
    {
        /// <summary>
        /// アカウントID
        /// </summary>
        public long AccountId { get; set; }
    }
}
