/*
 * Latitude and longitude pair as doubles, with no range validation.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class SearchByPositionReqestModel
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}
