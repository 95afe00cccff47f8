/*
 * Holds an occupation's description and statistics table from JSON, plus two local-only values.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public class OccupationStatistics
    {
        /// <summary>
        /// AnzcoCode and Loaded are ignored by JSON, so they can only be set in code after the
        /// object is built or deserialized.
        /// </summary>
        [JsonIgnore]
        public string AnzcoCode { get; set; }

        [JsonIgnore]
        public bool Loaded { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Statistics")]
        public GraphTable Statistics { get; set; }
    }
}
