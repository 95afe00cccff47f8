/*
 * Filters for a vacancy search, plus VacancySearchModel, the searchable form of a vacancy.
 * VacancySearchCriteria starts either from defaults that exclude commission and business jobs or
 * from a JobSearchCriteria, whose codes it copies and whose JobAgesCode it turns into an integer.
 * VacancySearchModel adds occupation levels and searchable fields to VacancyModel, and derives
 * ticks, keywords and phonetic text from its values.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Base.Portable.Helpers;

    public class VacancySearchCriteria
    {
        /// <summary>
        /// The defaults exclude commission and business jobs; every other flag starts false, and
        /// reference members start null.
        /// </summary>
        public VacancySearchCriteria()
        {
            ExcludeCommission = true;
            ExcludeBusiness = true;
        }

        /// <summary>
        /// Copies filters from a JobSearchCriteria and reads the argument directly, so a null
        /// argument throws NullReferenceException. ExcludeBusiness is not set here and stays false,
        /// and ExcludeCommission takes the flag from the source instead of defaulting to true.
        /// </summary>
        public VacancySearchCriteria(JobSearchCriteria jobSearchCriteria)
        {
            Keyword = jobSearchCriteria.Keyword;
            Occupation = jobSearchCriteria.OccupationCode;
            Location = jobSearchCriteria.LocationCode;
            Salary = jobSearchCriteria.SalaryTypeCode;
            Tenure = jobSearchCriteria.TenureCode;
            IsIndigenousJob = jobSearchCriteria.IndigenousOnly;
            ExcludeCommission = jobSearchCriteria.ExcludeCommissionJobsFlag;
            ExcludeSimilar = jobSearchCriteria.ExcludeSimilarResults;
            ExcludeExternal = jobSearchCriteria.ExcludeExternalJobs;
            // JobAge is 0 when JobAgesCode is null, empty or fails IsInt, and otherwise takes its
            // integer value; e.g. "14" gives 14 and "any" gives 0.
            JobAge = string.IsNullOrEmpty(jobSearchCriteria.JobAgesCode)
                ? 0
                : jobSearchCriteria.JobAgesCode.IsInt()
                    ? Convert.ToInt32(jobSearchCriteria.JobAgesCode)
                    : 0;
            IsHarvestJob = jobSearchCriteria.HarvestJobFlag;
            WorkType = jobSearchCriteria.JobTypeCode;
        }

        public bool OnlyFavourites { get; set; }

        public string Keyword { get; set; }

        public string Location { get; set; }

        public bool ExcludeCommission { get; set; }

        public bool ExcludeBusiness { get; set; }

        public bool ExcludeExternal { get; set; }

        public bool ExcludeSimilar { get; set; }

        public bool IsDefenceJob { get; set; }

        public bool IsApprenticeJob { get; set; }

        public bool IsCommissionJob { get; set; }

        public bool IsBusinessJob { get; set; }

        public bool IsGovernmentJob { get; set; }

        public bool IsHarvestJob { get; set; }

        public bool IsIndigenousJob { get; set; }

        public bool IsWorkExperienceJob { get; set; }

        public string Industry { get; set; }

        public string Occupation { get; set; }

        /// <summary>
        /// The single occupation levels widen with depth: byte for level 1, short for level 2 and
        /// int for level 4.
        /// </summary>
        public byte OccupationLevel1 { get; set; }

        public short OccupationLevel2 { get; set; }

        public int OccupationLevel4 { get; set; }

        [XmlIgnore]// API is not designed to accept HashSets for Occupations
        public HashSet<byte> MultipleOccupationsLevel1 { get; set; }

        [XmlIgnore]// API is not designed to accept HashSets for Occupations
        public HashSet<short> MultipleOccupationsLevel2 { get; set; }

        [XmlIgnore]// API is not designed to accept HashSets for Occupations
        public HashSet<short> MultipleOccupationsLevel4 { get; set; }

        public int JobAge { get; set; }

        public string Tenure { get; set; }

        public string[] SpecialVacancyType { get; set; }

        public string WorkType { get; set; }

        public string Salary { get; set; }

        public VacancySearchOrder Sort { get; set; }

        public bool ExactWords { get; set; }

        public long? JobId { get; set; }

        public string SiteCode { get; set; }

    }

    /// <summary>
    /// Search form of a vacancy: VacancyModel plus numeric occupation levels, a searchable
    /// postcode, tenure and work type, location code levels, counts and derived read-only text.
    /// </summary>
    public class VacancySearchModel : VacancyModel
    {
        public string Id { get; set; }

        public int OccupationLevel4 { get; set; }

        public short OccupationLevel2 { get; set; }

        public byte OccupationLevel1 { get; set; }

        /// <summary>
        /// A short holds -32768 to 32767, so only numeric postcodes in that range fit;
        /// VacancyPostCode keeps the text form.
        /// </summary>
        public short SearchablePostCode { get; set; }

        public string VacancyDescriptionExtended { get; set; }

        public bool IsGovernmentJob { get; set; }

        /// <summary>
        /// One character each; an unset char is '\0'.
        /// </summary>
        public char SearchableTenure { get; set; }

        public char SearchableWorkType { get; set; }

        public HashSet<string> SpecialVacancyTypes { get; set; }

        public short DaysOld { get; set; }

        public int Thumbprint { get; set; }

        public int ThumbprintEnd { get; set; }

        public string LocationCode { get; set; }

        public string LocationCodeLevel1 { get; set; }

        public string LocationCodeLevel2 { get; set; }

        public string PrimaryColour { get; set; }
        /// <summary>
        /// CreationDate expressed as DateTime ticks, a long that sorts in the same order as the
        /// dates.
        /// </summary>
        public long Created => CreationDate.Ticks;

        /// <summary>
        /// A new one-element array on each read, holding only VacancySuburb, which may be null.
        /// </summary>
        public string[] Keywords => new[] {VacancySuburb};

        public string PhoneticText => IsExternalJob
            ? VacancyDescription
            : VacancyDescriptionExtended;

        public string PhoneticHighPriorityText
        {
            get
            {
                // Joins title, suburb, state and postcode with single spaces. Appending a null
                // string adds nothing, so a missing part leaves two spaces together; e.g. title
                // "Cook", no suburb, state "VIC" and postcode "3000" give "Cook  VIC 3000". The
                // 260 is only the starting capacity, not a limit.
                var phoneticHighPriorityText = new System.Text.StringBuilder(260);
                phoneticHighPriorityText.Append(VacancyTitle);
                phoneticHighPriorityText.Append(" ");
                phoneticHighPriorityText.Append(VacancySuburb);
                phoneticHighPriorityText.Append(" ");
                phoneticHighPriorityText.Append(VacancyState);
                phoneticHighPriorityText.Append(" ");
                phoneticHighPriorityText.Append(VacancyPostCode);
                return phoneticHighPriorityText.ToString();
            }
        }
    }
}
