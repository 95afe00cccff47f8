/*
 * Result of one vacancy search: the matching VacancySearchModel items, facet counts by location,
 * occupation, job age, tenure, special type, work type and salary, and overall totals. The
 * constructor gives each result a fresh SearchId and creates every list and dictionary empty, so
 * callers can add to them without null checks unless a setter replaces one with null.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    using System;
    using System.Collections.Generic;

    public class VacancySearchResult
    {
        public VacancySearchResult()
        {


            SearchId = Guid.NewGuid();
            Results = new List<VacancySearchModel>();
            LocationCounts = new Dictionary<string, int>();
            OccupationCounts = new Dictionary<int, int>();
            JobAgeCounts = new Dictionary<string, int>();
            TenureCounts = new Dictionary<string, int>();
            SpecialVacancyTypeCounts = new Dictionary<string, int>();
            WorkTypeCounts = new Dictionary<string, int>();
            SalaryCounts = new Dictionary<string, int>();
        }

        public Guid SearchId { get; set; }


        public List<VacancySearchModel> Results { get; set; }

        public Dictionary<string, int> LocationCounts { get; set; }

        /// <summary>
        /// Keyed by int, unlike the other count maps, which use string keys.
        /// </summary>
        public Dictionary<int, int> OccupationCounts { get; set; }

        public Dictionary<string, int> JobAgeCounts { get; set; }

        public Dictionary<string, int> TenureCounts { get; set; }

        public Dictionary<string, int> SpecialVacancyTypeCounts { get; set; }

        public Dictionary<string, int> WorkTypeCounts { get; set; }

        public Dictionary<string, int> SalaryCounts { get; set; }

        /// <summary>
        /// The totals are set independently; nothing here sums the dictionaries or counts the
        /// Results list.
        /// </summary>
        public int TotalJobs { get; set; }

        public int TotalPositions { get; set; }

        public int ApprenticeCounts { get; set; }

        public int CommissionCounts { get; set; }
        public int BusinessCounts { get; set; }

        public int GovernmentCounts { get; set; }
        public int HarvestCounts { get; set; }
        public int IndigenousCounts { get; set; }
        public int WorkExperienceCounts { get; set; }
    }

}
