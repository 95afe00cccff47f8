using System.Collections.Generic;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable.Models.Activity
{
    /// <summary>
    /// Saved search settings stored in SQLite under the column "_id".
    /// </summary>
    public class ActivitySearchCriteria
    {
        public ActivitySearchCriteria()
        {
            // Starts empty so GetDescription falls back to the current location.
            Postcode = string.Empty;
        }

        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }

        /// <summary>
        /// Can search by either postcode or geolocation
        /// </summary>
        public string Postcode { get; set; }

        /// <summary>
        /// Can search by either postcode or geolocation
        /// </summary>
        public float Latitude { get; set; }

        /// <summary>
        /// Can search by either postcode or geolocation
        /// </summary>
        public float Longitude { get; set; }


        // Search criteria
        public int Radius { get; set; }


        public ActivitySearchOrder SortBy { get; set; }


        /// <summary>
        /// For example "2000 | 10 KM", or "My current location | 10 KM" when Postcode is empty.
        /// </summary>
        public string GetDescription()
        {
            var criterias = new List<string>();

            if (!string.IsNullOrEmpty(Postcode))
                criterias.Add(Postcode);
            else
                criterias.Add("My current location");

            criterias.Add($"{Radius} KM");

            return string.Join(" | ", criterias);
        }
    }
}
