/*
 * Declares two compile-time double constants named for latitude and longitude.
 */
namespace BelriTroApiModels.Constants;

public static class DistanceConstants
{
    public const double LatitudeOneMeter = 8.983148616E-06;
    public const double LongitudeOneMeter = 1.0966382364E-05;
}
