/*
 * Hosts the job search effort page and adds two behaviours around it. A back press first closes an
 * open image display instead of leaving the activity. While the activity is resumed, it listens
 * for title-change messages and copies the sent title into the activity title. The subscription is
 * made in OnResume and removed in OnPause, so a paused activity does not react.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort;
using Plugin.CurrentActivity;
using Serilog;
using Xamarin.Forms;
using Page = Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort.Page;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JobSearchEffortActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The pop-up flag and the current-activity plugin are set up before the page is
            // created and before base.OnCreate is called.
            HasPopUpModal = true;
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Page = new Page();
            base.OnCreate(savedInstanceState);
        }

        public override void OnBackPressed()
        {
            var _this = (Page as Page).VM;
            // While the image display is open, a back press is consumed: the page is told through
            // a string message and the flag is cleared, so the next press reaches the base
            // handler.
            if (_this.HasImageDisplayModelOpen)
            {
                MessagingCenter.Send<string>("GenericStringSource", "BackButtonPress");
                _this.HasImageDisplayModelOpen = false;
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Removing any earlier subscription first keeps repeated resumes from registering the
            // callback more than once.
            MessagingCenter.Unsubscribe<string, string>(this, "JobseekerEffortTitleChange");
            MessagingCenter.Subscribe<string, string>(this, "JobseekerEffortTitleChange", (sender, title) =>
            {
                Log.Verbose("JobSearchEffortActivity.OnCreate: Message callback for JobseekerEffortTitleChange with new title " + title);
                Title = title;
            });
        }

        protected override void OnPause()
        {
            base.OnPause();
            MessagingCenter.Unsubscribe<string, string>(this, "JobseekerEffortTitleChange");
        }
    }
}
