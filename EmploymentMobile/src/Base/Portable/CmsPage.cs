/*
 * Describes a CMS page by id, title and link, with its live and expiry dates.
 */
using System;

namespace Employment.Mobile.Base.Portable
{
    public class CmsPage
    {
        public int PageId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public DateTime LiveDate { get; set; }
        public DateTime ExpiresDate { get; set; }
    }
}
