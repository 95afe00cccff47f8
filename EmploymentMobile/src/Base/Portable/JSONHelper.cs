using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// JSON settings for request bodies and the flattening of a JSON object into name/value pairs
    /// (query strings, token claim sets).
    /// </summary>
    public static class JSONHelper
    {
        /// <summary>
        /// With disableNullValues, members that are null are left out of the JSON.
        /// </summary>
        public static JsonSerializerSettings GetJsonSerializationSettings(bool disableNullValues)
        {
            return new JsonSerializerSettings
            {
                NullValueHandling = disableNullValues ? NullValueHandling.Ignore : NullValueHandling.Include,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
            };
        }

        /// <summary>
        /// The top-level members of a JSON object as strings; nested objects and arrays keep their
        /// JSON text. Null or empty input gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> ProcessJSONDataObjectString(string json)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(json))
                return result;

            foreach (var property in JObject.Parse(json).Properties())
            {
                var value = property.Value;
                result[property.Name] = value.Type == JTokenType.Null ? null
                    : value is JValue jValue ? System.Convert.ToString(jValue.Value, System.Globalization.CultureInfo.InvariantCulture)
                    : value.ToString(Formatting.None);
            }
            return result;
        }
    }
}
