/*
 * Stores a plan record in SQLite, keyed by a string built from its sequence number, version
 * number, source type and plan type. Fields marked Ignore travel in JSON but are not stored, while
 * IsViewed is stored but not sent.
 */
using System;
using System.Text;
using Employment.Mobile.MIVELIA.Portable.Models.Epp;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class Epp
    {
        private string _key;

        [JsonIgnore]
        [PrimaryKey]
        public string Key
        {
            get
            {
                // The getter rebuilds the key on every read and overwrites _key, so a value passed
                // to the setter is not what a later read returns. For example, sequence 12,
                // version 3, source "A" and type "B" give "12_3_A_B". A null number leaves its
                // slot empty, as in "_3_A_B".
                var sb = new StringBuilder();

                sb.Append(PlanSequenceNumber.HasValue ? PlanSequenceNumber.Value.ToString() : string.Empty);
                sb.Append("_");
                sb.Append(PlanVersionNumber.HasValue ? PlanVersionNumber.Value.ToString() : string.Empty);
                sb.Append("_" + PlanSourceType);
                sb.Append("_" + PlanType);

                _key = sb.ToString();
                return _key;
            }
            set { _key = value; }
        }
        public DateTime? LastUpdateDate { get; set; }

        public string LastUpdateTime { get; set; }

        public long? PlanSequenceNumber { get; set; }
        
        public long? PlanVersionNumber { get; set; }
        
        public string PlanType { get; set; }

        public string PlanSourceType { get; set; }

        public DigitalJobPlanType DigitalType { get; set; }

        [Ignore]
        public string PlanStatus { get; set; }

        [Ignore]
        public DateTime? PlanStatusAssignedDate { get; set; }

        [Ignore]
        public DateTime? DateCreated { get; set; }

        [Ignore]
        public long? PlanIntegrityControlNumber { get; set; }

        [Ignore]
        public bool IsVoluntary { get; set; }

        [Ignore]
        public string JobSeekerApprovalStatus { get; set; }

        [Ignore]
        public string PlanSiteCode { get; set; }

        [JsonIgnore]
        public bool IsViewed { get; set; }

        [JsonIgnore]
        [Ignore]
        public string StatusDescription { get; set; }
    }
}
