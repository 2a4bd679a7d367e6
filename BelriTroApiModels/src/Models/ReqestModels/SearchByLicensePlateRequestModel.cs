/*
 * Search request for one parking lot by license plate parts, with paging values; each plate part
 * is optional and is only length- or pattern-checked when present, since null passes those
 * attributes.
 */
using BelriTroApiModels.CustomAttribute;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels;

public class SearchByLicensePlateRequestModel
{
    [CustomRequired] public int ParkingId { get; set; }

    [MinLength(1), MaxLength(4)]
    public string Place { get; set; } = default!;
    [StringLength(3)]
    public string ClassNumber { get; set; } = default!;
    [StringLength(1)]
    public string Kana { get; set; } = default!;

    /// <summary>
    /// Digits only and 1 to 4 characters: "0123" passes, while "12a" and "12345" fail.
    /// </summary>
    [MinLength(1), MaxLength(4), RegularExpression("^[0-9]+$", ErrorMessage = "入力できるのは数字のみです。")]
    public string Number { get; set; } = default!;

    [CustomRequired, Range(1, 10)]
    public int ViewNumber { get; set; }
    [CustomRequired, Range(1, int.MaxValue)]
    public int PageNumber { get; set; }
}
