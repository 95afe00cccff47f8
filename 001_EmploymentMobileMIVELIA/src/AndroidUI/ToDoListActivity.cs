#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.ToDo;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	/// <summary>
	/// Task list screen with the bottom toolbar added to the base layout.
	/// </summary>
	[Activity(Label = "Your tasks to do", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ToDoListActivity : XFAuthenticatedBaseActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			Page = new Page();
			base.OnCreate(savedInstanceState);

			// This runs after base.OnCreate, which is where the layout this lookup reads is set
			// up.
			var rootLayout = (ViewGroup)FindViewById(Resource.Id.base_main_layout);
			ToolbarHelper.InitBottomToolbar(this, rootLayout);
		}
	}
}
