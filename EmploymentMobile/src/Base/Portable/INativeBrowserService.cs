/*
 * Contract for opening a URL in the platform's embedded native browser.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface INativeBrowserService
    {
        void LaunchNativeEmbeddedBrowser(string url);
    }
}
