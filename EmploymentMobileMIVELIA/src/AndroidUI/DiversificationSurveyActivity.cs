/*
 * Shows the diversification survey page in an authenticated Xamarin.Forms activity, creating the
 * page before base.OnCreate so the base setup runs with it already set.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.DiversificationSurvey;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "Reporting your effort", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DiversificationSurveyActivity : XFAuthenticatedBaseActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Page = new Page();
			base.OnCreate(savedInstanceState);
		}
	}
}
