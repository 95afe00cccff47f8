/*
 * Wraps one CmsPageContent read from the JSON Data member. Also defines a published content block
 * with a number, a name and its content.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable
{
    public class CmsPageModel
    {
        [JsonProperty("Data")]
        public CmsPageContent Page { get; set; }
    }

    public class PublishedContentBlock
    {
        public int BlockNumber { get; set; }

        public string BlockName { get; set; }

        public string Content { get; set; }
    }
}
