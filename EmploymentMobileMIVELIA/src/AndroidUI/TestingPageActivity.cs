/*
 * Portrait screen with an empty title that hosts the testing page, assigning it before the base
 * activity's creation step runs.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.Testing;
using Employment.Mobile.Base.AndroidUI;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TestingPageActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new TestingPage();
            base.OnCreate(savedInstanceState);
        }
    }
}
