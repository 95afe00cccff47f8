/*
 * Summarises one job search effort period: whether it is current, its start and end dates, targets
 * and counts of applications and days, and whether a diversification requirement applies. It also
 * builds a display string of the date range.
 */
using Newtonsoft.Json;
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class JobSearchEffortv2
    {
        public bool IsCurrentApplicationPeriod { get; set; }
        public bool PreviousPeriodOpen { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int JobsearchTarget { get; set; }
        public int JobsAppliedFor { get; set; }
        public int JobsRemaining { get; set; }
        public int DaysRemaining { get; set; }
        public int DaysElapsed { get; set; }
        public int PeriodLength { get; set; }
        public int UnacceptableJobs { get; set; }
        public bool HasCurrentDiversificationRequirement { get; set; }

        /// <summary>
        /// Ignored by JSON. It formats both dates as day, abbreviated month and four-digit year,
        /// with two spaces before the dash; month names follow the current culture.
        /// </summary>
        [JsonIgnore]
        public string JobSearchEffortDates => $"{StartDate.ToString("dd MMM yyyy")}  - {EndDate.ToString("dd MMM yyyy")}";
    }
}
