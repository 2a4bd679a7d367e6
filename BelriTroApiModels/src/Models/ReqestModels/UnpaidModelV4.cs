/*
 * UnpaidModel fields plus the parking id and the id of the store where it occurred.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidModelV4
{
    public int UnpaidId { get; set; }
    public int ParkingId { get; set; }
    public int OccurredStoreId { get; set; }
    public double ParkingFee { get; set; }
}
