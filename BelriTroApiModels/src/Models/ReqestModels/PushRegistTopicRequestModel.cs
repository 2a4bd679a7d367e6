/*
 * Request naming a topic and the token array to register under it, both required.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class PushRegistTopicRequestModel
{
    [CustomRequired] public string[] Tokens { get; set; } = default!;
    [CustomRequired] public string Topic { get; set; } = default!;
}
