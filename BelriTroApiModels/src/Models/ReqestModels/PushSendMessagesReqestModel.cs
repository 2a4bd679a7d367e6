/*
 * Request sending one push to many accounts: the id array, title, message and URL are all
 * required, with the title capped at 20 characters, the message at 100 and the URL at 500.
 */
using BelriTroApiModels.CustomAttribute;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels;

public class PushSendMessagesReqestModel
{
    [CustomRequired] public long[] AccountIds { get; set; } = default!;
    [CustomRequired, MaxLength(20)] public string PushTitle { get; set; } = default!;
    [CustomRequired, MaxLength(100)] public string PushMessage { get; set; } = default!;
    [CustomRequired, MaxLength(500)] public string PushMessageUrl { get; set; } = default!;
}
