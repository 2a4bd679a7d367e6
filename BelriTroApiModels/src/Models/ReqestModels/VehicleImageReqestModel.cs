/*
 * Parking id and key string identifying a vehicle image request.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class VehicleImageReqestModel
{
    public int ParkingId { get; set; }
    public string Key { get; set; } = default!;
}
