namespace BelriTro.Common
{
    /// <summary>
    /// プッシュ通知種別
    /// </summary>
    public enum PushType : sbyte
    {
        /// <summary>未払いのまま出庫</summary>
        UnpaidExit = 1,
    }
}
