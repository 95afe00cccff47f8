/*
 * Denies every page's geolocation request without prompting the user and without remembering the
 * choice.
 */
using Android.Webkit;

namespace Employment.Mobile.Base.AndroidUI.WebView
{
    public class WebChromeClientEx : WebChromeClient
    {
        public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            callback.Invoke(origin, false, false);
        }
    }
}
