/*
 * Pairs a requirement category code with a list of employment service strings.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ParticipationProfile
    {
        public string RequirementCategoryCode { get; set; }

        public List<string> EmploymentServiceList { get; set; }
    }
}
