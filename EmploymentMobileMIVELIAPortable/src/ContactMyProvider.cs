/*
 * Represents a request to contact a provider, stored in SQLite under an auto-incremented "_id"
 * key. Only the site code and reason codes go into JSON, and the reason-code array is not stored
 * in SQLite.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ContactMyProvider
    {
        [PrimaryKey, AutoIncrement]
        [Column("_id")]
        [JsonIgnore]
        public int Id { get; set; }

        [JsonIgnore]
        public long JobseekerId { get; set; }

        [JsonIgnore]
        public DateTime RequestDate { get; set; }

        [JsonProperty("SiteCode")]
        public string SiteCode { get; set; }

        [JsonProperty("ReasonCodes")]
        [Ignore]
        public string[] ReasonCode { get; set; }
    }
}
