/*
 * Request carrying only a required topic name for a notification.
 */
using BelriTroApiModels.CustomAttribute;

namespace BelriTroApiModels.Models.ReqestModels;

public class PushSendNotificationRequestModel
{
    [CustomRequired] public string Topic { get; set; } = default!;
}
