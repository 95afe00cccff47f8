/*
 * Groups an occupation's name, description and education text with its list of indicators.
 */
#region

using System.Collections.Generic;

#endregion

namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public class OccupationIndicators
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Education { get; set; }

        public List<OccupationIndicator> Indicators { get; set; }
    }
}
