/*
 * Carries a media item together with its content bytes; UniqueFileNameOnDevice is kept on the
 * device only and is skipped by Json.NET serialization.
 */
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using System;

namespace Employment.Mobile.Base.Portable.Models.CMS
{
    public class PublishedMedia
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public byte[] Content { get; set; }
        public int ContentLength { get; set; }
        public DateTime? UpdatedOn { get; set; }
        [JsonIgnore]
        public string UniqueFileNameOnDevice { get; set; }
    }
}
