/*
 * Request pairing a device token with a device id, both required strings.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class PushRegistTokenReqestModel
{
    [CustomRequired] public string Token { get; set; } = default!;
    [CustomRequired] public string DeviceId { get; set; } = default!;
}
