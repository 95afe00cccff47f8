using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable.Extensions
{
    /// <summary>
    /// Json handler.
    /// </summary>
    public static class JsonHandler
    {
        /// <summary>
        /// Deserializes an object from a string.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="strValue">String value.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T FromString<T>(this string strValue) where T : class
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                // A malformed string throws JsonException. A string that is only whitespace also
                // reaches the parser.
                return JsonConvert.DeserializeObject<T>(strValue);
            }

            // Null or empty input returns null instead of a default instance.
            return null;
        }

        /// <summary>
        /// Serializes an object to a string
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="value">Value.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static string ToString<T>(T value) where T : class
        {
            // Null serializes to the text "null".
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Builds a string payload. Any argument may be null and is stored as a null value.
        /// </summary>
        public static Dictionary<string, string> BuildPayload(string deviceId, string messageType, string message, string adwDescription, string messageToDisplay, string buttonText)
        {
            return new Dictionary<string, string>
            {
                { "deviceId", deviceId },
                { "messageType", messageType },
                { "message", message },
                { "adwDescription", adwDescription },
                { "messageToDisplay", messageToDisplay },
                { "buttonText", buttonText }
            };
        }
    }
}
