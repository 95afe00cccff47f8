/*
 * Holds a job search response: the jobs, a count and an IsRadiusExtended flag, each bound to its
 * same-named JSON property.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobList
    {
        [JsonProperty("Jobs")]
        public List<Job> Jobs { get; set; }

        [JsonProperty("Count")]
        public int Count { get; set; }

        [JsonProperty("IsRadiusExtended")]
        public bool IsRadiusExtended { get; set; }
    }
}
