/*
 * Extends the activity list model with the detail-page fields.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Activity
{
    public class ActivityDetails : ActivityModel
    {
        public string Description { get; set; }

        /// <summary>
        /// GenerateHtmlContent treats only the exact value "Y" as set and clears
        /// TrainingRequirements otherwise.
        /// </summary>
        public string TrainingFlag { get; set; } // Y/N
        public string TrainingRequirements { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// FullAddress is computed rather than stored and is excluded from JSON. Null parts become
        /// empty, giving output such as ", Suburb STATE 1234" when Address is missing.
        /// </summary>
        [JsonIgnore]
        public string FullAddress => string.Format("{0}, {1} {2} {3}", Address, Suburb, State, Postcode);
    }
}
