/*
 * Shows the provider details Forms page inside the authenticated Forms host activity, which needs
 * the page to exist before its OnCreate runs.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.XForms.Views;
using Employment.Mobile.MIVELIA.XForms.Views.MyProviderDetails;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;
using Serilog;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "My Provider Details", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyProviderDetailsActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Page is set before base.OnCreate because XFAuthenticatedBaseActivity.OnCreate throws
            // when Page is null.
            Page = new Page();
            base.OnCreate(savedInstanceState);
        }
    }
}
