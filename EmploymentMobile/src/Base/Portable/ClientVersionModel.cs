/*
 * Maps the JSON client-version payload by explicit member names: store and target links, lock and
 * current flags, a message, and a list of key/value settings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable
{
    public class ClientVersionModel
    {
        [JsonProperty("AppStoreUrl")]
        public string AppStoreUrl { get; set; }

        [JsonProperty("TargetUrl")]
        public string TargetUrl { get; set; }

        [JsonProperty("Lock")]
        public bool Lock { get; set; }

        [JsonProperty("Current")]
        public bool Current { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }

        /// <summary>
        /// Each entry reuses KeyValue, so it is read from Key and Value members.
        /// </summary>
        [JsonProperty("Settings")]
        public List<KeyValue> Settings { get; set; }
    }
}
