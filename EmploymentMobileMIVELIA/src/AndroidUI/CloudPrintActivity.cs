/*
 * Hosts a portrait screen titled Google Cloud Print on top of BaseActivity, shows the up arrow in
 * the action bar, and treats a tap on that arrow like the system Back button.
 */
using Android.App;
using Android.Views;
using Android.OS;

using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Google Cloud Print",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CloudPrintActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
            }

            // Returns true for every menu item, so the base handler never sees any item, Home or
            // not.
            return true;
        }
    }
}
