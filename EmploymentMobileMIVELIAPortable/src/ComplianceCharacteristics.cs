/*
 * Groups a job seeker's compliance traits, such as time in the compliance phase as a TimeSpan and
 * a demerit point count, with no logic.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ComplianceCharacteristics
    {
        public long JobSeekerId { get; set; }

        public TimeSpan TimeInCompliancePhase { get; set; }

        public int DemeritPoints { get; set; }

        public bool IsPrincipleCarer { get; set; }

        public bool PartialCapacityToWork { get; set; }

        public bool IsMatureAge { get; set; }
    }
}
