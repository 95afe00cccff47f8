// The platform half of Xamarin.Essentials for the Android host stand-in: the stand-in device's
// position fix (it stands still in Canberra).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Answers every request at once with one fixed fix; unlike Xamarin.Essentials, it checks no
    /// location permission, reads no device sensor and ignores the request's Timeout.
    /// </summary>
    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? VerticalAccuracy { get; set; }
        public double? Speed { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}, Altitude: {Altitude}, Accuracy: {Accuracy}";
    }

    public static class Geolocation
    {
        /// <summary>The device's current fix: standing still in Canberra, as accurate as the request asks.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            var accuracy = (request?.DesiredAccuracy ?? GeolocationAccuracy.Default) switch
            {
                GeolocationAccuracy.Lowest => 3000, GeolocationAccuracy.Low => 1000, GeolocationAccuracy.High => 10, GeolocationAccuracy.Best => 3, _ => 100
            };
            return Task.FromResult(new Location(-35.2809, 149.1300) { Altitude = 578, Accuracy = accuracy, VerticalAccuracy = accuracy, Speed = 0, Timestamp = DateTimeOffset.UtcNow });
        }
    }
}
