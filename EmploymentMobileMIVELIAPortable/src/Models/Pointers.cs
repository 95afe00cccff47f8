/*
 * One located point, kept as public string fields rather than properties: two latitude and
 * longitude pairs, a title, state, suburb and postcode.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    using System;

    [Serializable]
    public class Pointers
    {
        public string MapLatitude;

        public string MapLongitude;

        public string Latitude;

        public string Longitude;

        public string Title;

        public string State;

        public string Suburb;

        public string PostCode;
    }
}
