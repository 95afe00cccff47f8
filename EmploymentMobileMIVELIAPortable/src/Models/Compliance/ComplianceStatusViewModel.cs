/*
 * Gathers everything one compliance status screen shows: display text, an embedded image resource
 * name, a reminder with its importance flag, the related history items and the zone objects.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    public class ComplianceStatusViewModel
    {
        public string ComplianceDate { get; set; }
        /// <summary>
        /// HideDate lets the view suppress ComplianceDate rather than relying on that string being
        /// empty.
        /// </summary>
        public bool HideDate { get; set; }
        public string ImageEmbeddedResource { get; set; }

        public string ZoneTitle { get; set; }
        public string Reminder { get; set; }
        public bool ReminderImportant { get; set; }
        public List<ParticipationHistoryItem> NonComplianceEvents { get; set; }
        public JobSeekerComplianceZone JobSeekerComplianceZone { get; set; }
        public JobSeekerPreComplianceZone JobSeekerPreComplianceZone { get; set; }
    }
}
