namespace BelriTro.Services
{
    /// <summary>
    /// バーコードの読み取りサービス
    /// </summary>
    public interface IZxingService
    {
        /// <summary>
        /// 画像のバーコードを読み取ります（読み取れない場合は空文字）
        /// </summary>
        string GetDecodedValue(byte[] imageData);
    }
}
