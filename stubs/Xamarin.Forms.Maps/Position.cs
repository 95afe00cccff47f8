// Stand-in for Xamarin.Forms.Maps.Position: a latitude/longitude pair in degrees.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Keeps latitude and longitude exactly as given, unlike Xamarin.Forms.Maps, which clamps them
    /// to ±90 and ±180.
    /// </summary>
    public readonly struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public static bool operator ==(Position left, Position right) => left.Equals(right);
        public static bool operator !=(Position left, Position right) => !left.Equals(right);
    }
}
