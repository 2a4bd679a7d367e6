/*
 * User name and password, both required but otherwise unchecked strings.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class TokenReqestModel
{
    [CustomRequired] public string Username { get; set; } = default!;
    [CustomRequired] public string Password { get; set; } = default!;
}
