/*
 * Holds the same account fields as AccountInfo, with identical types, plus one unsigned 64-bit
 * push-history id, and carries no logic either.
 */
using BelriTroApiModels.Constants;
using BelriTroApiModels.Models.ViewModels;

namespace BelriTroApiModels.Models.CommonModels;

public class AccountInfoV2
{
    public long Id { get; set; }
    public string GivenName { get; set; } = default!;
    public string FamilyName { get; set; } = default!;
    public string PostalCode { get; set; } = default!;
    public string State { get; set; } = default!;
    public string City { get; set; } = default!;
    public string AddressLine { get; set; } = default!;
    public string Building { get; set; } = default!;
    /// <summary>
    /// Both arrays are nullable and start as null; the string properties also start null despite
    /// their non-nullable types.
    /// </summary>
    public MailViewModel[]? MailAddresses { get; set; } = default!;
    public IdentificationCode IdentificationStatus { get; set; }
    public LicensePlateViewModel[]? LicensePlates { get; set; } = default!;
    public bool MailConfirmed { get; set; }
    public bool CarSelected { get; set; }
    public bool ParsonalInfoInputed { get; set; }
    /// <summary>最後に読んだプッシュ通知履歴ID</summary>
    public ulong LatestPushHistoryId { get; set; }
}
