/*
 * Portrait activity that hosts the appointment detail page, assigning it to Page before
 * base.OnCreate is called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.MyProfile;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class AppointmentDetailActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new AppointmentDetail();
            base.OnCreate(savedInstanceState);
        }
    }
}
