/*
 * Shows the to-do task list page in an authenticated Xamarin.Forms activity, creating the page
 * before base.OnCreate runs.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.ToDo;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "Your tasks to do", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ToDoListActivity : XFAuthenticatedBaseActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Page = new Page();
			base.OnCreate(savedInstanceState);
		}
	}
}
