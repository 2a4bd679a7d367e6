namespace BelriTroApiModels.Models.ViewModels
{
    /// <summary>
    /// 月極サービス券専用車存在確認API
    /// </summary>
    public class SearchSpecialTicketVehicleResponse
    {
        /// <summary>
        /// 月極駐車券ありフラグ
        /// </summary>
        public bool HasMonthlyParkingTicket { get; set; }

        /// <summary>
        /// サービス券ありフラグ
        /// </summary>
        public bool HasServiceTicket { get; set; }
    }
}
