/*
 * Carries a single ID token string with no validation attribute.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class ValidateGoogleReqestModel
{
    public string IdToken { get; set; } = default!;
}
