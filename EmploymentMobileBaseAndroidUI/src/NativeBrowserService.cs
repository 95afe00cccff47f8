using Android.Content;
using Android.Support.CustomTabs;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;

namespace Employment.Mobile.Base.AndroidUI
{
    public class NativeBrowserService : INativeBrowserService
    {
        public void LaunchNativeEmbeddedBrowser(string url)
        {
            // Only an Activity view is supported; a Fragment or FormContext on top means the URL
            // is silently not opened.
            if (!(ServiceFactory.Resolve<ITopMostViewService>().view is Android.App.Activity activity))
                return;

            // Setup the CustomTabs manager to manage the connection to Chrome(assuming the default config is enough)
            CustomTabsActivityManager tabsManager = new CustomTabsActivityManager(activity);
            // The URL can only be launched once the tabs service connection exists, so it is
            // opened from the connected callback.
            tabsManager.CustomTabsServiceConnected += delegate (ComponentName name, CustomTabsClient client)
            {
                //Launch the url on open.
                tabsManager.LaunchUrl(url, null);
            };
            tabsManager.BindService(null);
        }
    }
}
