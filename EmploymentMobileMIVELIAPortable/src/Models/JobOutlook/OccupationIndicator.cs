/*
 * One occupation indicator read from JSON: its data text, description and indicator type.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public class OccupationIndicator
    {
        [JsonProperty("Data")]
        public string Data { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        /// <summary>
        /// The JSON key IndicatorType maps to the property named Type.
        /// </summary>
        [JsonProperty("IndicatorType")]
        public OccupationIndicatorType Type { get; set; }
    }
}
