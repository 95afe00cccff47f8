/*
 * Update payload whose JsonProperty attributes fix each Newtonsoft.Json key to the current
 * property name, so renaming a property in code leaves the JSON keys unchanged.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class UpdateJskTransitionProvider
    {
        [JsonProperty("GainingContractID")]
        public string GainingContractID { get; set; }

        [JsonProperty("GainingSiteCode")]
        public string GainingSiteCode { get; set; }

        [JsonProperty("JointMeetingType")]
        public string JointMeetingType { get; set; }

        [JsonProperty("SeqNum")]
        public int SeqNum { get; set; }

        [JsonProperty("TransferReasonCode")]
        public string TransferReasonCode { get; set; }

        [JsonProperty("ICN")]
        public long ICN { get; set; }
    }
}
