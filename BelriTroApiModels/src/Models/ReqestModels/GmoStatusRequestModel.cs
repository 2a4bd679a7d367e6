/*
 * Request carrying the numeric order ID for a GMO payment status check.
 */
using BelriTroApiModels.Models.CommonModels;

namespace BelriTroApiModels.Models.ReqestModels
{
#pragma warning disable CS1591
    /// <summary>
    /// GMO決済状況確認リクエストモデル
    /// </summary>
    public class GmoStatusRequestModel
    {
        public long OrderId { get; set; }
    }
}
