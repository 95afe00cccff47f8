/*
 * Portrait screen on the authenticated base activity that hosts the provider contact page,
 * assigning the page before base creation runs.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.MyProviderDetails;
using Employment.Mobile.Base.AndroidUI;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProviderContactActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new ProviderContact();
            base.OnCreate(savedInstanceState);
        }
    }
}
