/*
 * Service ticket request: parking id, key, barcode, unpaid amount and an integer settled extension
 * time, with no validation attributes.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class ServiceTicketReqestModelV3
{
    public int ParkingId { get; set; }
    public string Key { get; set; } = default!;
    public string Barcode { get; set; } = default!;
    public double UnpaidMoney { get; set; }
    public int SettledParkingExtensionTime { get; set; }
}
