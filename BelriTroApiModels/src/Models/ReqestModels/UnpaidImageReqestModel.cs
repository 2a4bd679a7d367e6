/*
 * Identifies one unpaid record within a parking lot by integer ids.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidImageReqestModel
{
    public int ParkingId { get; set; }
    public int UnpaidId { get; set; }
}
