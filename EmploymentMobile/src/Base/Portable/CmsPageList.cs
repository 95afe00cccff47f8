/*
 * Wraps a list of CmsPage, read from the JSON Data member into NewsList.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable
{
    public class CmsPageList
    {
        [JsonProperty("Data")]
        public List<CmsPage> NewsList { get; set; }
    }
}
