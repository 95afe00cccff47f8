/*
 * Portrait screen on the authenticated base activity that hosts the provider search page, built
 * from the ProviderSearch namespace's Page type before base creation.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.ProviderSearch;

using Employment.Mobile.Base.AndroidUI;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Find a Provider", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProviderSearchActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new Employment.Mobile.MIVELIA.XForms.Views.ProviderSearch.Page();
            base.OnCreate(savedInstanceState);
        }
    }
}
