/*
 * Status-check request carrying the order ID, a trace identifier and the car's license plate.
 */
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ReqestModels
{
#pragma warning disable CS1591
    /// <summary>
    /// GMO決済状況確認リクエストモデル
    /// </summary>
    public class GmoStatusRequestModelV4
    {
        public long OrderId { get; set; }
        public string TraceIdentifier { get; set; }
        public LicensePlate CarInfo { get; set; }
    }
}
