/*
 * Same fields as ServiceTicketReqestModelV3 except the settled extension time, again without
 * validation.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class ServiceTicketReqestModelV4
{
    public int ParkingId { get; set; }
    public string Key { get; set; } = default!;
    public string Barcode { get; set; } = default!;
    public double UnpaidMoney { get; set; }
}
