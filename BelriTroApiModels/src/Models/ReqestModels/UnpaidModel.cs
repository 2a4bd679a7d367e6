/*
 * Unpaid record id paired with its parking fee as a double.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidModel
{
    public int UnpaidId { get; set; }
    public double ParkingFee { get; set; }
}
