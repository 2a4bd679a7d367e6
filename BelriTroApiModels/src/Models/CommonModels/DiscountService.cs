/*
 * Pairs a discount kind, service ticket or app coupon, with its code string.
 */
using BelriTroApiModels.Constants;

namespace BelriTroApiModels.Models.CommonModels;

public class DiscountService
{
    public DiscountServiceType ServiceType { get; set; } = default!;
    public string ServiceCode { get; set; } = default!;
}
