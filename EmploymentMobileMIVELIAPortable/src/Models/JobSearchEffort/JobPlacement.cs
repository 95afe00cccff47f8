/*
 * Describes one job placement: its referral id, job title, optional start date, tenure, work and
 * job types, employer and location.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class JobPlacement
    {
        /// <summary>
        /// ReferralId is the only identifier held here.
        /// </summary>
        public long ReferralId { get; set; }
        public string JobTitle { get; set; }
        public DateTime? StartDate { get; set; }
        public string Tenure { get; set; }
        public string WorkType { get; set; }
        public string EmployerName { get; set; }
        public string Location { get; set; }
        public string JobType { get; set; }
    }
}
