/*
 * Opens the skill page in an authenticated Xamarin.Forms activity, taking its view model from the
 * navigation service under the key "NavigateToCareerProfile.Skills".
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.Views.CareerProfile;
using Employment.Mobile.Base.Portable.IoC;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Skill", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SkillActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var vm = ServiceFactory.Resolve<INavigateToScreen>().GetViewModel<SkillVM>("NavigateToCareerProfile.Skills");
            // The page is built around that view model before base.OnCreate runs.
            Page = new SkillPage(vm);
            base.OnCreate(savedInstanceState);
        }
    }
}
