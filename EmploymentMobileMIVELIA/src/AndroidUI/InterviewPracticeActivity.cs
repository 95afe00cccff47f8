/*
 * Shows the interview practice page in an authenticated Xamarin.Forms activity, creating the page
 * before base.OnCreate so the base setup runs with it.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Employment.Mobile.MIVELIA.XForms.Views.InterviewPractice;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "Interview Practice", ScreenOrientation = ScreenOrientation.Portrait)]
	public class InterviewPracticeActivity : XFAuthenticatedBaseActivity
	{
		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			Page = new Page();
			base.OnCreate(savedInstanceState);
		}
	}
}
