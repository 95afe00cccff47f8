/*
 * A string key/value pair that serves both as a JSON object and as a SQLite row keyed by Key.
 */
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.Base.Portable
{
    public class KeyValue
    {
        [PrimaryKey]
        [JsonProperty("Key")]
        public string Key { get; set; }

        [JsonProperty("Value")]
        public string Value { get; set; }
    }
}
