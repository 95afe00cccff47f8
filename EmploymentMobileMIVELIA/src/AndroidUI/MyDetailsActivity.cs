/*
 * Shows the personal details page in an authenticated Xamarin.Forms activity, creating the page
 * before base.OnCreate runs.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.MyPersonalDetails;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "My Details", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MyDetailsActivity : XFAuthenticatedBaseActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Page = new Page();
			base.OnCreate(savedInstanceState);
		}
	}
}
