namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// トークンAPIのレスポンス
    /// </summary>
    public class TokenResponse
    {
        /// <summary>
        /// JWTトークン
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// リフレッシュトークン
        /// </summary>
        public string RefreshToken { get; set; }
    }
}
