/*
 * Describes one published page: its id and site, its URL, an optional parent given by id and URL,
 * whether it is physical, its order, an optional layout, its several titles and descriptions, and
 * the content blocks it holds.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable.Models.CMS
{
    public class PublishedPage
    {
        public int PageId { get; set; }
        public int SiteId { get; set; }
        public string Url { get; set; }
        public int? ParentPageId { get; set; }
        public string ParentPageUrl { get; set; }
        public bool IsPhysicalPage { get; set; }
        public int DisplayOrder { get; set; }
        public int? LayoutId { get; set; }
        public string LayoutName { get; set; }
        public string Title { get; set; }
        public string BreadcrumbTitle { get; set; }
        public string HeadingTitle { get; set; }
        public string Description { get; set; }
        public string MetaDescription { get; set; }
        public List<PublishedContentBlock> ContentBlocks { get; set; }
    }
}
