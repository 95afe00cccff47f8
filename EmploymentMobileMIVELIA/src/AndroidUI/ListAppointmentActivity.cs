/*
 * Shows the appointment list page under the title "Appointments". Its options menu forwards the
 * add and sync actions as MessagingCenter messages to the page's view model, and the home button
 * acts as back.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Employment.Mobile.MIVELIA.XForms.VMs.MyProfile;
using Employment.Mobile.MIVELIA.XForms.Views.MyProfile;
using Plugin.CurrentActivity;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListAppointmentActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Initialises the current-activity plugin with this activity before the page is built.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            this.Title = "Appointments";
            Page = new AppointmentList();
            base.OnCreate(savedInstanceState);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.appointment_list_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_appointment_add:
                    {
                        MessagingCenter.Send((Page as AppointmentList).VM, "AppointmentList.OpenAddpersonalAppointment");
                        break;
                    }
                case Resource.Id.action_appointment_sync:
                    {
                        MessagingCenter.Send((Page as AppointmentList).VM, "AppointmentList.OnSyncAppointments");
                        break;
                    }
                case Android.Resource.Id.Home:
                    {
                        this.OnBackPressed();
                        break;
                    }
            }
            // Returns true for every item, including unmatched ones, so no item is ever passed to
            // the base handler.
            return true;
        }
    }
}
