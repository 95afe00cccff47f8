/*
 * Adds a list of free-text paragraphs, read from the JSON key FreeText, to the occupation
 * statistics it inherits.
 */
#region

using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public class JobProspects : OccupationStatistics
    {
        [JsonProperty("FreeText")]
        public List<string> FreeText { get; set; }
    }
}
