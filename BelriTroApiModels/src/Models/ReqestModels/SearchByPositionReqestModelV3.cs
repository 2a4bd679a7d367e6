/*
 * Same coordinate pair as SearchByPositionReqestModel plus an application version string.
 */
namespace BelriTroApiModels.Models.ReqestModels;

public class SearchByPositionReqestModelV3
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string AppVersion { get; set; } = default!;
}
