/*
 * Holds one job plan's identifiers, status and dates. From them it derives a composite string key,
 * which SQLite uses as the primary key and which JSON skips, as it also skips the local IsViewed
 * flag.
 */
using System;
using Employment.Mobile.SystemPortable;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class JobPlan
    {

        public long? SequenceNumber { get; set; }
        public long? VersionNumber { get; set; }
        public long? IntegrityControlNumber { get; set; }
        public string PlanStatus { get; set; }

        public DateTime? PlanStatusDate { get; set; }

        public string JobSeekerApprovalStatus { get; set; }
        public string SourceType { get; set; }
        public string SiteCode { get; set; }
        public string AgreementType { get; set; }

        public DateTime? CreatedOn { get; set; }
        public DateTime? PlanLastUpdatedDate { get; set; }
        public DateTime? PlanLastUpdatedTime { get; set; }

        private string _key;

        /// <summary>
        /// Rebuilt on every read as SequenceNumber_VersionNumber_SourceType_AgreementType, with
        /// nulls contributing nothing. For example, 12, 3, "A", "B" gives "12_3_A_B" and all nulls
        /// give "___". Any value assigned is overwritten on the next read.
        /// </summary>
        [JsonIgnore, PrimaryKey]
        public string Key
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(SequenceNumber.HasValue ? SequenceNumber.Value.ToString() : String.Empty);
                sb.Append("_");
                sb.Append(VersionNumber.HasValue ? VersionNumber.Value.ToString() : String.Empty);
                sb.Append("_" + SourceType);
                sb.Append("_" + AgreementType);
                _key = sb.ToString();
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        [JsonIgnore]
        public bool IsViewed { get; set; }
      

    }
}
