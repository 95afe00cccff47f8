// Stand-in for Xamarin.Forms.Maps.MapSpan: the region a map shows, a centre and a radius,
// with the latitude/longitude extent that radius covers.
using System;

namespace Xamarin.Forms.Maps
{
    public sealed class MapSpan
    {
        private const double MetersPerDegreeLatitude = 111_320;

        private MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
            LatitudeDegrees = Math.Min(2 * radius.Meters / MetersPerDegreeLatitude, 180);
            var cos = Math.Cos(center.Latitude * Math.PI / 180);
            LongitudeDegrees = cos < 1e-9 ? 360 : Math.Min(LatitudeDegrees / cos, 360);
        }

        public Position Center { get; }
        public Distance Radius { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }
}
