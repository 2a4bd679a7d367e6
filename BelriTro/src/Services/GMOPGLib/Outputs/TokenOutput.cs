/*
 * Response of the token service: the result codes, and the object that holds the issued tokens.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// トークン発行の結果
    /// </summary>
    public class TokenOutput
    {
        /// <summary>結果コード（"000"が成功）</summary>
        public string[] resultCode { get; set; }
        public TokenObject tokenObject { get; set; }
    }
}
