/*
 * Like UnpaidReqestModelV2, with an added required Key string alongside the parking id.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidReqestModelV7
{
    [CustomRequired]
    public int ParkingId { get; set; }
    [CustomRequired]
    public string Key { get; set; } = default!;
    public LicensePlateNonVaridReqestModel LicensePlate { get; set; } = default!;
}
