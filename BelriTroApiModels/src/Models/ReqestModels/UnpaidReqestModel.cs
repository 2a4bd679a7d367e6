/*
 * Required parking id with a nested LicensePlateReqestModel that carries no attribute of its own.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidReqestModel
{
    [CustomRequired]
    public int ParkingId { get; set; }
    public LicensePlateReqestModel LicensePlate { get; set; } = default!;
}
