/*
 * Empty class with no members, so instances carry no data.
 */
namespace BelriTroApiModels.Models.CommonModels;

public class Coupon
{
}
