/*
 * Plain card data holder: number, expiry as separate integer year and month, holder name, brand
 * and security code, with no validation.
 */
namespace BelriTroApiModels.Models.CommonModels;

public class CreditCard
{
    public string CardNumber { get; set; } = default!;
    public int ExpirationYear { get; set; }
    public int ExpirationMonth { get; set; }
    public string RegisteredPerson { get; set; } = default!;
    public string Brand { get; set; } = default!;
    public string SecurityCode { get; set; } = default!;
}
