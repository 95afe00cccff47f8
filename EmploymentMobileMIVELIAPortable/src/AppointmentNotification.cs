/*
 * Maps a notification's type, primary flag and print request id to JSON. The description and URL
 * are left out of JSON, so they stay null after deserializing until set.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class AppointmentNotification 
    {
        [JsonProperty("Type")]
		public string Type { get; set; }

        [JsonIgnore]
        public string TypeDescription { get; set; }

        [JsonIgnore]
        public string TypeUrl { get; set; }

        [JsonProperty("PrimaryIndicator")]
		public bool IsPrimary { get; set; }

        [JsonProperty("PrintRequestId")]
        public long PrintRequestId { get; set; }
    }
}
