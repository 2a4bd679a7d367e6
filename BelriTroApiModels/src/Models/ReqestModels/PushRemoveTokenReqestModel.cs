/*
 * Request carrying a single required token string to remove.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class PushRemoveTokenReqestModel
{
    [CustomRequired] public string Token { get; set; } = default!;
}
