/*
 * Search by plate number: Number must be 1 to 4 characters, ViewNumber 1 to 10 and PageNumber at
 * least 1.
 */
using BelriTroApiModels.CustomAttribute;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels;

public class SearchByNumberReqestModel
{
    [CustomRequired] public int ParkingId { get; set; }
    [CustomRequired, MinLength(1), MaxLength(4)]
    public string Number { get; set; } = default!;
    [CustomRequired, Range(1, 10)]
    public int ViewNumber { get; set; }
    [CustomRequired, Range(1, int.MaxValue)]
    public int PageNumber { get; set; }
}
