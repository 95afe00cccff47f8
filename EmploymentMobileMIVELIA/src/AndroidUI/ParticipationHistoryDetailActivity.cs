/*
 * Portrait activity that hosts the participation history details page, assigning it to Page before
 * base.OnCreate is called.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.ParticipationHistory;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ParticipationHistoryDetailActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new ParticipationHistoryDetails();
            base.OnCreate(savedInstanceState);
        }
    }
}
