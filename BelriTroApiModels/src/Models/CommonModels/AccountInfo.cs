/*
 * Plain account data holder with name and address parts, arrays of mail address and license plate
 * view models, an identification status and three boolean flags; it has no behavior, and default!
 * leaves its strings and arrays null until they are set.
 */
using BelriTroApiModels.Constants;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTroApiModels.Models.CommonModels;

public class AccountInfo
{
    public long Id { get; set; }
    public string GivenName { get; set; } = default!;
    public string FamilyName { get; set; } = default!;
    public string PostalCode { get; set; } = default!;
    public string State { get; set; } = default!;
    public string City { get; set; } = default!;
    public string AddressLine { get; set; } = default!;
    public string Building { get; set; } = default!;
    public MailViewModel[]? MailAddresses { get; set; } = default!;
    public IdentificationCode IdentificationStatus { get; set; }
    public LicensePlateViewModel[]? LicensePlates { get; set; } = default!;
    public bool MailConfirmed { get; set; }
    public bool CarSelected { get; set; }
    public bool ParsonalInfoInputed { get; set; }
}
