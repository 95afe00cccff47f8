/*
 * Extends CmsPage with two HTML fields, so a page's content travels with its header data.
 */
namespace Employment.Mobile.Base.Portable
{
    public class CmsPageContent : CmsPage
    {
        public string Html1 { get; set; }
        public string Html2 { get; set; }
    }
}
