/*
 * Portrait activity that hosts the system information page, assigning it to Page before
 * base.OnCreate is called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.SystemInformation;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "SystemInformation", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SystemInformationActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new Page();
            base.OnCreate(savedInstanceState);
        }
    }
}
