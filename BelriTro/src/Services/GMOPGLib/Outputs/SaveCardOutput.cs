/*
 * Result of registering a member's card: member id, card sequence, card number as returned,
 * Forward, and any error code and error details.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// カード登録の結果
    /// </summary>
    public class SaveCardOutput
    {
        public string MemberID { get; set; }
        public string CardSeq { get; set; }
        public string CardNo { get; set; }
        public string Forward { get; set; }
        public string ErrCode { get; set; }
        public string ErrInfo { get; set; }
    }
}
