/*
 * Like UnpaidReqestModel, but the nested plate uses LicensePlateNonVaridReqestModel instead.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidReqestModelV2
{
    [CustomRequired]
    public int ParkingId { get; set; }
    public LicensePlateNonVaridReqestModel LicensePlate { get; set; } = default!;
}
