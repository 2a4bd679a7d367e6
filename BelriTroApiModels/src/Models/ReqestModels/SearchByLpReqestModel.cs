/*
 * Parking id plus a nested license plate request model, with no attribute checks.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class SearchByLpReqestModel
{
    public int ParkingId { get; set; }
    public LicensePlateReqestModel LicensePlate { get; set; } = default!;
}
