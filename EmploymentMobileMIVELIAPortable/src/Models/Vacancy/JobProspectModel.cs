/*
 * Outlook for one occupation code: name, description, education, OccupationIndicatorModel entries,
 * and earnings held as strings rather than numbers.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public class JobProspectModel
    {
        public string AnzscoCode { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Education { get; set; }

        public List<OccupationIndicatorModel> Indicators { get; set; }

        public string FullTimeEarnings { get; set; }

        public string TotalEarnings { get; set; }
    }
}
