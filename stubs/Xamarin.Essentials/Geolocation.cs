// Stands in for Xamarin.Essentials' Geolocation on the phone: the phone's position, which the
// phone is given at start (null: no fix).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public enum GeolocationAccuracy
    {
        Medium
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The phone's position; the phone sets it.
        /// </summary>
        public static Location Position { get; set; }

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Position);

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Position);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
