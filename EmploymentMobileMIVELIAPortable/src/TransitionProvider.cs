/*
 * Holds a provider site's organisation, site, address, contract and coordinate fields, each bound
 * to its same-named JSON property, and decides whether two instances are the same provider.
 * IsSameProvider compares only SiteCode, so two records that differ in organisation, transfer or
 * address data but share a site code count as the same provider.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class TransitionProvider
    {
        [JsonProperty("OrgCode")]
        public string OrgCode { get; set; }

        [JsonProperty("OrgName")]
        public string OrgName { get; set; }

        [JsonProperty("SiteCode")]
        public string SiteCode { get; set; }

        [JsonProperty("SiteDescription")]
        public string SiteDescription { get; set; }

        [JsonProperty("AddressLine1")]
        public string AddressLine1 { get; set; }

        [JsonProperty("AddressLine2")]
        public string AddressLine2 { get; set; }

        [JsonProperty("AddressLine3")]
        public string AddressLine3 { get; set; }

        [JsonProperty("Suburb")]
        public string Suburb { get; set; }

        [JsonProperty("PostCode")]
        public string PostCode { get; set; }

        [JsonProperty("State")]
        public string State { get; set; }

        [JsonProperty("ContractId")]
        public string ContractId { get; set; }

        [JsonProperty("TransferLocationCode")]
        public string TransferLocationCode { get; set; }

        [JsonProperty("SeqNum")]
        public int SeqNum { get; set; }

        [JsonProperty("TransferSeqNum")]
        public int TransferSeqNum { get; set; }

        /// <summary>
        /// Longitude and Latitude are float here, about seven significant digits, unlike the double
        /// coordinates in JobSearchCriteria.
        /// </summary>
        [JsonProperty("Longitude")]
        public float Longitude { get; set; }

        [JsonProperty("Latitude")]
        public float Latitude { get; set; }

        [JsonProperty("ContractType")]
        public string ContractType { get; set; }

        /// <summary>
        /// Compares the SiteCode to see whether the providers are the same.
        /// </summary>
        /// <param name="other">The provider to compare with.</param>
        /// <returns>True when both providers have the same site code.</returns>
        public bool IsSameProvider(TransitionProvider other)
        {
            // A null other, or a null SiteCode on either side, gives false, so two providers
            // without site codes never match.
            if (this.SiteCode != null && other != null && other.SiteCode != null)
            {
                // string.Equals is ordinal and case-sensitive, and the ternary simply returns its
                // result.
                return this.SiteCode.Equals(other.SiteCode) ? true : false;
            }
            return false;
        }
    }
}
