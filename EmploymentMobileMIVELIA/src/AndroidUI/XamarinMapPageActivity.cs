/*
 * Hosts the map page in portrait. It initialises the current-activity plugin with this activity
 * and its saved state before creating the page and calling base.OnCreate.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Plugin.CurrentActivity;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class XamarinMapPageActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Page = new MapPage();
            base.OnCreate(savedInstanceState);
        }
    }
}
