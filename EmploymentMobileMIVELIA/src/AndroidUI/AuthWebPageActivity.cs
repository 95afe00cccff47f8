/*
 * Shows AuthWebPage inside the shared Forms activity base, in three ordered steps: plugin
 * registration, page creation, then the base OnCreate.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.CustomTabs;
using Android.Runtime;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Views.OAuth;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Plugin.CurrentActivity;
using Java.Lang;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Content;
using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using Employment.Mobile.Base.Portable.IoC;
using Newtonsoft.Json;
using System.Net.Http;
using Java.IO;
using Employment.Mobile.MIVELIA.XForms;
using Employment.Mobile.MIVELIA.XForms.Helpers;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    /// <summary>
    /// Hosts the sign-in web page; the current-activity plugin is initialised before the page is
    /// built.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuthWebPageActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Passes the saved state along so plugin code that asks for the current activity
            // resolves to this screen.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            // Assigned ahead of base.OnCreate so the base class has the page when it sets up the
            // screen.
            Page = new AuthWebPage();
            base.OnCreate(savedInstanceState);
        }
    }
}
