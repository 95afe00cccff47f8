using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Represents the JobSearchCriteria class.
    /// </summary>
    public class JobSearchCriteria : ILocation
    {
        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("_id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the search type
        /// </summary>
        public string SearchType { get; set; }

        /// <summary>
        /// Gets or sets the keywords.
        /// </summary>
        [MaxLength(50)]
        public string Keyword { get; set; }

        /// <summary>
        /// Gets or sets the Postcode.
        /// </summary>
        [MaxLength(4)]
        public string PostCode { get; set; }

        /// <summary>
        /// Gets or sets the Suburb.
        /// </summary>
        public string Suburb { get; set; }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the LocationCode.
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// Gets or sets the Longitude.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the Latitude.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the Radius.
        /// </summary>
        public float Radius { get; set; }

        /// <summary>
        /// Gets or sets the OccupationCode.
        /// </summary>
        public string OccupationCode { get; set; }

        /// <summary>
        /// Gets or sets the JobTypeCode.
        /// </summary>
        public string JobTypeCode { get; set; }

        /// <summary>
        /// Gets or sets the JobAgesCode.
        /// </summary>
        public string JobAgesCode { get; set; }

        /// <summary>
        /// Gets or sets the TenureCode.
        /// </summary>
        public string TenureCode { get; set; }

        /// <summary>
        /// Gets or sets the SalaryTypeCode.
        /// </summary>
        public string SalaryTypeCode { get; set; }

        /// <summary>
        /// Gets or sets the NewJobFlag.
        /// </summary>
        public bool NewJobFlag { get; set; }

        /// <summary>
        /// Gets or sets the HarvestJobFlag.
        /// </summary>
        public bool HarvestJobFlag { get; set; }

        /// <summary>
        /// Gets or sets the ExcludeCommissionJobsFlag.
        /// </summary>
        public bool ExcludeCommissionJobsFlag { get; set; }

        /// <summary>
        /// Gets or sets the ExcludeSimilarResults.
        /// </summary>
        public bool ExcludeSimilarResults { get; set; }

        /// <summary>
        /// Gets or sets the ExcludeExternalJobs
        /// </summary>
        public bool ExcludeExternalJobs { get; set; }
        
        /// <summary>
        /// Gets or sets the SortByCode.
        /// </summary>
        public string SortByCode { get; set; }

        /// <summary>
        /// Gets or sets the PageNumber.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Gets or sets the IndigenousOnly.
        /// </summary>
        public bool IndigenousOnly { get; set; }

        /// <summary>
        /// initialize the JobSearchCriteria.
        /// </summary>
        public JobSearchCriteria()
        {
            // Every text criterion starts as empty, not null. This way GetDescription and
            // GetHashCode see "" for unset fields, and the SQLite row stores "".
            Keyword = string.Empty;
            PostCode = string.Empty;
            Suburb = string.Empty;
            LocationCode = string.Empty;
            State = string.Empty;            
            OccupationCode = string.Empty;
            JobTypeCode = string.Empty;
            JobAgesCode = string.Empty;
            SortByCode = string.Empty;
            SearchType = string.Empty;
            TenureCode = string.Empty;
            SalaryTypeCode = string.Empty;
            IndigenousOnly = false;

            // Pages are 1-based.
            Page = 1;
        }

        /// <summary>
        /// Hashes only Keyword, LocationCode and OccupationCode, so criteria differing only in
        /// radius, filters, sort or page hash the same. With seed 17 and all three empty, the
        /// result is ((17*23 + h)*23 + h)*23 + h, where h is the hash of "".
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;

            // Unchecked int arithmetic wraps on overflow, which is fine for a hash.
            hash = hash * 23 + (Keyword != null ? Keyword.GetHashCode() : 0);
            hash = hash * 23 + (LocationCode != null ? LocationCode.GetHashCode() : 0);
            hash = hash * 23 + (OccupationCode != null ? OccupationCode.GetHashCode() : 0);

            return hash;
        }

        /// <summary>
        /// Get the Job Search Criteria description.
        /// </summary>
        /// <param name="adwService">The service used to look up code descriptions.</param>
        /// <param name="locationList">The location list (Only used for disability search).</param>
        /// <returns>The description.</returns>
        public async Task<string> GetDescription(IAdwService adwService, List<AdwCode> locationList)
        {
            List<string> descriptions = new List<string>();

            if (!string.IsNullOrEmpty(this.Keyword))
            {
                descriptions.Add(this.Keyword);
            }

            // LocationCode is expected as "code/description". Only the text after the first "/" is
            // shown. For "1234/Sydney" it adds "Sydney". The description is skipped when there is
            // no slash, or when the slash is the first character.
            if (!string.IsNullOrEmpty(this.LocationCode) && this.LocationCode.IndexOf("/", StringComparison.Ordinal) > 0)
            {
                var locationDescription = this.LocationCode.Substring(this.LocationCode.IndexOf("/", StringComparison.Ordinal) + 1);

                // Substring never returns null here, so this check never excludes anything. A
                // trailing slash yields an empty segment, which is still added.
                if (locationDescription != null)
                {
                    descriptions.Add(locationDescription);
                }
            }

            if (!string.IsNullOrEmpty(this.OccupationCode))
            {
                // A three-character occupation code is looked up in the "OC1" table and every
                // other length in "AZ4". Changing the length rule changes which table is used.
                if (this.OccupationCode.Length == 3)
                {
                    descriptions.Add(await adwService.GetAdwDescription("OC1", this.OccupationCode, true));
                }
                else
                {
                    descriptions.Add(await adwService.GetAdwDescription("AZ4", this.OccupationCode, true));
                }
            }

            // With no keyword, location or occupation, the summary reads "All jobs".
            if (descriptions.Count == 0)
            {
                descriptions.Add("All jobs");
            }

            // Example: keyword "chef", location "1234/Sydney" and a three-character occupation
            // give "chef | Sydney | <OC1 description>".
            return string.Join(" | ", descriptions);
        }
    }
}
