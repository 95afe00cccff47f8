/*
 * Portrait activity that hosts the skills match page, assigning it to Page before base.OnCreate is
 * called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.SkillsMatch;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Skills", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SkillsMatchActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new Page();
            base.OnCreate(savedInstanceState);
        }
    }
}
