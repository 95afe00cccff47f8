/*
 * Portrait-locked screen that hosts the shared details-and-map page, assigning the page before the
 * base activity's creation step runs.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DetailsAndMapPageActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new DetailsAndMapPage();
            base.OnCreate(savedInstanceState);
        }
    }
}
