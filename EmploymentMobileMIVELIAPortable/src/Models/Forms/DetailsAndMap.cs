/*
 * Pairs a titled block of HTML with an optional map location, and says whether that location is
 * usable for a map.
 */
using Employment.Mobile.Base.Portable.Helpers;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class DetailsAndMap
    {
        public string Title { get; set; }
        public string HtmlContent { get; set; }
        public Location Location { get; set; }

        [JsonIgnore]
        public bool HasLocation
        {
            get
            {
                // Needs a non-null Location whose coordinates are not both treated as zero by
                // AlmostEquals and whose Description is non-empty. For example, latitude 0 and
                // longitude 0 gives false, and so does a real coordinate pair with an empty
                // Description.
                return Location != null && !(Location.Latitude.AlmostEquals(0) && Location.Longitude.AlmostEquals(0)) && !string.IsNullOrEmpty(Location.Description);
            }
        }
    }
}
