/*
 * Holds the tokens issued for one request as a string array.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// 発行したトークン
    /// </summary>
    public class TokenObject
    {
        public string[] token { get; set; }
    }
}
