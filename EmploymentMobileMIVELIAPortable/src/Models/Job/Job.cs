/*
 * Holds one job listing as read from JSON and as stored in a local SQLite table, and derives
 * display text from its raw fields. JobType, JobAge and ExpiredDesc are worked out on each read
 * and marked JsonIgnore, so they never travel in JSON. IsViewed and IsFavourite are also
 * JsonIgnore but settable, so they carry only local state.
 */
using System;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable.Models.Job
{
    public class Job
    {
        /// <summary>
        /// SQLite generates this row key in the "_id" column; it is separate from JobID, which
        /// takes the listing's own id from the JSON "Id" field.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int ID { get; set; }

        [JsonProperty("Id")]
        public long JobID { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        [JsonProperty("VacancyLocation")]
        public string Location { get; set; }

        public string WorkType { get; set; }

        public string Tenure { get; set; }

        [JsonIgnore]
        public string JobType
        {
            get
            {
                // Replace removes every case-sensitive " position", so "Full time position" and
                // "Permanent position" give "Full time | Permanent". A Tenure without a WorkType
                // gives an empty string.
                if (!string.IsNullOrEmpty(WorkType) && !string.IsNullOrEmpty(Tenure))
                { return WorkType.Replace(" position", string.Empty) + " | " + Tenure.Replace(" position", string.Empty); }
                else if (!string.IsNullOrEmpty(WorkType))
                { return WorkType.Replace(" position", string.Empty); }
                return string.Empty;
            }
        }

        public DateTime DateAdded { get; set; }

        /// <summary>
        /// Builds a new JobAge on every read from DateTimeHelper.CurrentDateTime and DateAdded.
        /// </summary>
        [JsonIgnore]
        public JobAge JobAge { get { return new JobAge(DateTimeHelper.CurrentDateTime, DateAdded); } }

        public long EmployerID { get; set; }

        public string EncryptedEmployerID { get; set; }

        public string SiteCode { get; set; }

        public string ContractCode { get; set; }

        public string EmployerLogo { get; set; }

        public string LocalAssetForLogo { get; set; }

        public string OrganisationCode { get; set; }

        public string StateCode { get; set; }

        public DateTime ExpiredDate { get; set; }

        /// <summary>
        /// Compares dates only, so a job expiring today still shows its date, with the month name
        /// in the current culture. An earlier date, including an unset DateTime, shows "N/A".
        /// </summary>
        [JsonIgnore]
        public string ExpiredDesc { get { return ExpiredDate.Date >= DateTimeHelper.CurrentDate ? ExpiredDate.ToString("dd MMMM yyyy") : "N/A"; } }

        public bool IsExternal { get; set; }

        [JsonIgnore]
        public bool IsViewed { get; set; }

        [JsonIgnore]
        public bool IsFavourite { get; set; }

        public long AvailablePosition { get; set; }

        public string Hours { get; set; }

        public bool IsBrokeredVacancy { get; set; }
    }
}
