/*
 * Shows the settings Forms page through XFBaseActivity, which does not require the user to be
 * signed in.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Settings;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Settings")]
    public class SettingsActivity : XFBaseActivity, IBaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Must be set before base.OnCreate, which hosts it.
            Page = new XForms.Views.Settings.Page();
            base.OnCreate(savedInstanceState);
        }
    }
}
