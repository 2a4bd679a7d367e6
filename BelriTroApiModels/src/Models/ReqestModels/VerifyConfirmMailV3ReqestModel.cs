/*
 * Confirmation request with code, mail address, device token and device id, all required; the
 * address must also pass the framework's EmailAddress format check.
 */
using BelriTroApiModels.CustomAttribute;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels;

public class VerifyConfirmMailV3ReqestModel
{
    [CustomRequired] public string ConfirmCode { get; set; } = default!;
    [CustomRequired, EmailAddress] public string MailAddress { get; set; } = default!;
    [CustomRequired] public string DeviceToken { get; set; } = default!;
    [CustomRequired] public string DeviceId { get; set; } = default!;
}
