/*
 * Vehicle lookup by parking id and key, with optional plate parts checked only for length when
 * present.
 */
using BelriTroApiModels.CustomAttribute;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels;

public class SearchSpecialTicketVehicleReqestModel
{
    [CustomRequired] public int ParkingId { get; set; }
    /// <summary>
    /// Uses the stock Required attribute, so its error text is the framework default rather than
    /// "required".
    /// </summary>
    [Required] public string Key { get; set; } = default!;

    [MinLength(1), MaxLength(4)]
    public string Place { get; set; } = default!;
    [StringLength(3)]
    public string ClassNumber { get; set; } = default!;
    [StringLength(1)]
    public string Kana { get; set; } = default!;

    [MinLength(1), MaxLength(4)]
    public string Number { get; set; } = default!;
}
