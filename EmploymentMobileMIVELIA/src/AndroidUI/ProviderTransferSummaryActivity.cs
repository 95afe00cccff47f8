/*
 * Shows the provider transfer summary Forms page inside the authenticated Forms host activity,
 * which builds the fragment, the toolbar and the Back handling around it.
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

using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.AndroidUI.Utilities;

using Serilog;
using Employment.Mobile.MIVELIA.XForms.Views;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.ProviderTransfer;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Transfer Provider", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProviderTransferSummaryActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The page is created before base.OnCreate, which throws if Page is still null.
            Page = new TransferSummaryPage();
            base.OnCreate(savedInstanceState);
        }
    }
}
