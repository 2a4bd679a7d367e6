namespace BelriTro.Models
{
    /// <summary>
    /// カード読み取りの設定（読み取りを行うプラットフォーム側が参照します）
    /// </summary>
    public class CardIOConfig
    {
    }
}
