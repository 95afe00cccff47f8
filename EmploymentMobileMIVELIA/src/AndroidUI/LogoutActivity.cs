/*
 * Signs the user out as soon as it is created: it clears the stored authentication token, logs out
 * of the OIDC service and shows a confirmation popup. It then opens the landing screen and
 * finishes, so this screen is not left behind it.
 */
using Android.App;
using Android.Content;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Signing out", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LogoutActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AuthenticationController.ClearAuthenticationToken();
            ServiceFactory.Resolve<IOIDCService>().Logout();
            ServiceFactory.Resolve<IMessageService>().DisplayPopupMessage("Signed out successfully");

            StartActivity(new Intent(this, typeof(LandingActivity)));
            Finish();
        }
    }
}
