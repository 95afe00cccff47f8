/*
 * Holds a position fix: coordinates, altitude, accuracy values, heading, speed, timestamp and an
 * error message. It can be built empty, from a latitude and longitude, or as a copy of another
 * position.
 */
using System;

namespace Employment.Mobile.Base.Portable
{
    public class GeoPosition
    {
        public double Accuracy { get; set; }

        public double Altitude { get; set; }

        public double AltitudeAccuracy { get; set; }

        public double Heading { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Speed { get; set; }

        public string ErrorMessage { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public GeoPosition()
        {
        }

        public GeoPosition(double latitude, double longitude)
        {
            Latitude = latitude;

            Longitude = longitude;
        }

        /// <summary>
        /// Throws ArgumentNullException on null. It copies every field except ErrorMessage, which
        /// stays null in the new instance.
        /// </summary>
        public GeoPosition(GeoPosition position)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            Timestamp = position.Timestamp;

            Latitude = position.Latitude;

            Longitude = position.Longitude;

            Altitude = position.Altitude;

            AltitudeAccuracy = position.AltitudeAccuracy;

            Accuracy = position.Accuracy;

            Heading = position.Heading;

            Speed = position.Speed;
        }

    }
}
