namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 月極サービス券専用車存在確認API
    /// </summary>
    public class MonthlyServiceTicketResponce
    {
        /// <summary>
        /// 月極サービス券専用車かどうかのフラグ
        /// True：月極サービス券専用車の場合/False:月極サービス券専用車 ではない場合
        /// </summary>
        public bool isMonthlyServiceTicket { get; set; }
    }
}
