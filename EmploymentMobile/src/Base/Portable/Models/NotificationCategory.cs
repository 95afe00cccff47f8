/*
 * Maps the JSON fields ADWCategoryCode and ActiveFlag to a category code and its registered flag.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable.Models
{
    public class NotificationCategory
    {
        [JsonProperty("ADWCategoryCode")]
        public string CategoryCode { get; set; }
        [JsonProperty("ActiveFlag")]
        public bool CategoryRegistered { get; set; }
    }
}
