/*
 * Hosts the activity search screen in portrait only, assigning its page before the base activity's
 * creation runs.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.ActivitySearch;

namespace Employment.Mobile.MIVELIA.AndroidUI {
    [Activity(Label = "Activity Search", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySearchActivity : XFBaseActivity {
        protected override void OnCreate(Bundle savedInstanceState) {
            Page = new Page();
            base.OnCreate(savedInstanceState);
        }
    }
}
