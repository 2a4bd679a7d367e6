/*
 * Plate record whose projection to LicensePlateViewModel copies the plate and display fields and
 * leaves out S3Key and ImageKey.
 */
using BelriTroApiModels.Models.ViewModels;

namespace BelriTroApiModels.Models.CommonModels;

public class LicensePlate
{
    public long Id { get; set; }
    public string Place { get; set; } = default!;
    public string ClassNumber { get; set; } = default!;
    public string Kana { get; set; } = default!;
    public string Number { get; set; } = default!;
    public string S3Key { get; set; } = default!;
    public string ImageKey { get; set; } = default!;

    /// <summary>
    /// Left-pads Number with '*' to four characters, so "12" becomes "**12"; a number of four or
    /// more characters is unchanged, and a null Number gives null.
    /// </summary>
    public string DisplayNumber => Number?.PadLeft(4, '*');

    public LicensePlateViewModel ToViewModel()
    {
        return new LicensePlateViewModel
        {
            Id = Id,
            ClassNumber = ClassNumber,
            Place = Place,
            Kana = Kana,
            Number = Number,
            DisplayNumber = DisplayNumber,
        };
    }
}
