/*
 * Shows the provider transfer confirmation Forms page and fills its view model from intent extras:
 * ProviderKey, ProviderName, Service, Location and State.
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
using Employment.Mobile.MIVELIA.XForms;
using Employment.Mobile.MIVELIA.XForms.Views;
using Employment.Mobile.MIVELIA.XForms.Views.ProviderTransfer;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Provider transfer confirmation", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProviderTransferConfirmationActivity : XFAuthenticatedBaseActivity, ILoadMenuData
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The page must exist before base.OnCreate, which adds it as a fragment.
            Page = new TransferConfirmationPage();
            base.OnCreate(savedInstanceState);
            // The extras are copied only when "Service" is present and not empty. Otherwise the
            // view model keeps its own values.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("Service")))
            {
                var VM = (Page as TransferConfirmationPage).VM;

                VM.ProviderKey = Intent.GetStringExtra("ProviderKey");
                VM.ProviderName = Intent.GetStringExtra("ProviderName");
                VM.Service = Intent.GetStringExtra("Service");
                VM.Location = Intent.GetStringExtra("Location");
                VM.State = Intent.GetStringExtra("State");
            }
        }

        /// <summary>
        /// Overrides the base to do nothing, so base.OnCreate passes no "LinkData" into the page's
        /// view model.
        /// </summary>
        public override void LoadMenuData(string data)
        {
        }
    }
}
