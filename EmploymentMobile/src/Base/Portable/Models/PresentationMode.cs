/*
 * Where a link opens: generic webview, modal browser, or device browser.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public enum PresentationMode
    {
        InAppGenericWebview = 0,
        InAppModalBrowser = 1,
        Browser = 2
    }
}
