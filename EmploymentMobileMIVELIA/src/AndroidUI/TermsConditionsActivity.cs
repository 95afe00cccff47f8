/*
 * Portrait activity that hosts the terms and conditions page, assigning it to Page before
 * base.OnCreate is called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Terms and Conditions", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TermsConditionsActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new TermsConditionsPage();
            base.OnCreate(savedInstanceState);
        }
    }
}
