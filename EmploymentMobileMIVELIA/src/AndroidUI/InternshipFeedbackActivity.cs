/*
 * Hosts the internship feedback page inside the authenticated base activity, assigning the page
 * before base creation, in portrait only.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.Internships;

namespace Employment.Mobile.MIVELIA.AndroidUI {
    [Activity(Label = "Internship Feedback", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InternshipFeedbackActivity : XFAuthenticatedBaseActivity {
        protected override void OnCreate(Bundle savedInstanceState) {
            Page = new InternshipFeedback();
            base.OnCreate(savedInstanceState);
        }
    }
}
