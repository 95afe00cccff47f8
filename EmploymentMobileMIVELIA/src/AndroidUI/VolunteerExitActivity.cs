/*
 * Shows the VolunteerExit page through the authenticated Forms base activity, which is given the
 * page during OnCreate.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.MyPersonalDetails;
using Employment.Mobile.Base.AndroidUI;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    /// <summary>
    /// Volunteer exit screen, for signed-in users only.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class VolunteerExitActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Assigned before base.OnCreate so the base has the page when it runs.
            Page = new VolunteerExit();
            base.OnCreate(savedInstanceState);
        }
    }
}
