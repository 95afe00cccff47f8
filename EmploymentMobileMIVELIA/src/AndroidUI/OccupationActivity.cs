/*
 * Shows the career-profile occupation page, built with the view model that the navigation service
 * returns for the key "NavigateToCareerProfile.Occupation", before base.OnCreate is called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Serilog;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Occupation", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OccupationActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var vm = IoC.ServiceFactory.Resolve<INavigateToScreen>().GetViewModel<OccupationVM>("NavigateToCareerProfile.Occupation");
            Page = new OccupationPage(vm);
            base.OnCreate(savedInstanceState);
        }
    }
}
