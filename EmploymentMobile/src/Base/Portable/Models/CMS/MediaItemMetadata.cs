/*
 * Describes a published media item without its bytes: where it lives, its name and type, when it
 * changed, its length and its hash.
 */
using Employment.Mobile.SystemPortable.Helpers;
using System;

namespace Employment.Mobile.Base.Portable.Models.CMS
{
    public class MediaItemMetadata
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public long ContentLength { get; set; }
        public string ContentHash { get; set; }
    }
}
