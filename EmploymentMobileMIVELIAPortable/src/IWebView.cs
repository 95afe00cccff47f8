/*
 * View contract with write-only HTML content to render.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IWebView
    {
        string HtmlContent { set; }
    }
}
