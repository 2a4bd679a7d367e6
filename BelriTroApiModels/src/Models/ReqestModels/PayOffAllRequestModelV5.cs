/*
 * Request body with a parking id, image key and total fee marked required, plus a service toll, an
 * array of UnpaidModelV6 entries, a token and a checkout update string.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class PayOffAllRequestModelV5
{
    [CustomRequired] public int ParkingId { get; set; }
    [CustomRequired] public string ImageKey { get; set; } = default!;
    [CustomRequired] public double TotalParkingFee { get; set; }
    public double ServiceToll { get; set; } = default!;
    public UnpaidModelV6[] UnpaidInfos { get; set; } = default!;
    public string Token { get; set; } = default!;
    public string CheckoutUpdateInfo { get; set; } = default!;
}
