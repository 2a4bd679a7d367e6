/*
 * One registered card from a search: its sequence, name, number as returned, expiry, holder,
 * delete flag, and any error code and details. The card sequence is the string that
 * IPaymentService's MemberPayment and DeleteCard take.
 */
namespace BelriTro.Services.GMOPGLib.Outputs
{
    /// <summary>
    /// 登録カード
    /// </summary>
    public class SearchCardOutput
    {
        public string CardSeq { get; set; }
        public string CardName { get; set; }
        public string CardNo { get; set; }
        /// <summary>有効期限（YYMM）</summary>
        public string Expire { get; set; }
        public string HolderName { get; set; }
        public string DeleteFlag { get; set; }
        public string ErrCode { get; set; }
        public string ErrInfo { get; set; }
    }
}
