/*
 * UnpaidModelV4 fields plus OccurredManageParkingId; PayOffAllRequestModelV5 carries an array of
 * these in UnpaidInfos.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class UnpaidModelV6
{
    public int UnpaidId { get; set; }
    public int ParkingId { get; set; }
    public int OccurredStoreId { get; set; }
    public int OccurredManageParkingId { get; set; }
    public double ParkingFee { get; set; }
}
