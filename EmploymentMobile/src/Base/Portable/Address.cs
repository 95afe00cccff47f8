/*
 * Holds a postal address with its coordinates and match details as plain properties, and formats
 * the address as a single comma-separated line.
 */
namespace Employment.Mobile.Base.Portable
{
    public class Address
    {
        public string Suburb { get; set; }

        public string Postcode { get; set; }

        public string State { get; set; }

        public string Line1 { get; set; }

        public string Line2 { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string MatchScore { get; set; }

        public string GnafId { get; set; }

        public override string ToString()
        {
            // Any part that is null or empty is dropped. Every other part except the postcode gets
            // a trailing ", ". For example, Line1 "1 Main St", Suburb "Town", State "NSW" and no
            // postcode give "1 Main St, Town, NSW, ".
            var line1 = string.IsNullOrEmpty( Line1 ) ? string.Empty : Line1 + ", ";
            var line2 = string.IsNullOrEmpty( Line2 ) ? string.Empty : Line2 + ", ";
            var suburb = string.IsNullOrEmpty(Suburb) ? string.Empty : Suburb + ", ";
            var state = string.IsNullOrEmpty(State) ? string.Empty : State + ", ";
            var postcode = string.IsNullOrEmpty(Postcode) ? string.Empty : Postcode ?? "";
            return $"{line1}{line2}{suburb}{state}{postcode}";
        }

        public bool IntechOverride { get; set; }
        public int? ReliabilityLevel { get; set; }
        public int AddressQualityFlag { get; set; }
        public int ErrorCode { get; set; }
    }
}
