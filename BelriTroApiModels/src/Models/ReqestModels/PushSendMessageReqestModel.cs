/*
 * Request identifying one account and one parking lot by numeric ids.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class PushSendMessageReqestModel
{
    [CustomRequired] public long AccountId { get; set; }
    [CustomRequired] public int ParkingId { get; set; }
}
