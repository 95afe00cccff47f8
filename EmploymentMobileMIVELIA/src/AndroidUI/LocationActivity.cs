/*
 * Shows the career-profile location page, built with the view model that the navigation service
 * returns for the key "NavigateToCareerProfile.Location". The view model is fetched and the page
 * built before base.OnCreate is called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.Base.Portable;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Location", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LocationActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var vm = IoC.ServiceFactory.Resolve<INavigateToScreen>().GetViewModel<LocationVM>("NavigateToCareerProfile.Location");
            Page = new LocationPage(vm);
            base.OnCreate(savedInstanceState);
        }
    }
}
