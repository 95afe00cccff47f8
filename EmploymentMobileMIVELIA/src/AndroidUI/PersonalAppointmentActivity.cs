/*
 * Hosts the personal appointment page and sets the activity title from a single title message. The
 * subscription is made before base.OnCreate is called.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.VMs.MyProfile;
using Employment.Mobile.MIVELIA.XForms.Views.MyProfile;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Page = Xamarin.Forms.Page;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PersonalAppointmentActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new PersonalAppointment();

            // Removes any earlier subscription before registering a new one.
            MessagingCenter.Unsubscribe<string, int>(this, "AppointmentDetails.AppointmentTitle");
            MessagingCenter.Subscribe<string, int>(this, "AppointmentDetails.AppointmentTitle", (sender, isEdit) =>
            {
                Log.Verbose($"PersonalAppointmentViewController.ctor: Message AppointmentTitle isEdit:{isEdit}, changing title.");
                // An isEdit of 1 gives "Add Personal Appointment"; any other value gives "Edit
                // Personal Appointment".
                this.Title = (isEdit == 1 ? "Add" : "Edit") + " Personal Appointment";
                // The handler unsubscribes itself, so only the first message after creation
                // changes the title.
                MessagingCenter.Unsubscribe<string, int>(this, "AppointmentDetails.AppointmentTitle");

            });
            base.OnCreate(savedInstanceState);
        }
    }
}
