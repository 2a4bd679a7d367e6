/*
 * Carries the card details to tokenize. The property names are lowercase because they are
 * serialized unchanged into the JSON sent to the token service.
 */
namespace BelriTro.Services.GMOPGLib.Inputs
{
    /// <summary>
    /// トークン化するカード情報（トークンサービスへ送るJSONの項目名）
    /// </summary>
    public class CardInfo
    {
        public string cardNo { get; set; }
        /// <summary>有効期限（YYMM）</summary>
        public string expire { get; set; }
        public string holderName { get; set; }
        public string securityCode { get; set; }
        /// <summary>発行するトークンの数</summary>
        public int tokenNumber { get; set; }
    }
}
