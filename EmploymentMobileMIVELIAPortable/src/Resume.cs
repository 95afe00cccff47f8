/*
 * Describes one resume for JSON. Title binds to the JSON name Name, and the other properties bind
 * to their own names. LastUpdatedOn and TimeStamp stay unparsed strings.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class Resume
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Title { get; set; }

        [JsonProperty("IsDefault")]
        public bool IsDefault { get; set; }

        [JsonProperty("LastUpdatedBy")]
        public string LastUpdatedBy { get; set; }

        [JsonProperty("LastUpdatedOn")]
        public string LastUpdatedOn { get; set; }

        [JsonProperty("TimeStamp")]
        public string TimeStamp { get; set; }
    }
}
