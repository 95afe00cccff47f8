/*
 * Shows a list of nudges in the generic list page, loading its model from the nudge service after
 * the activity has been set up.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable.IoC;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "Did you know?", ScreenOrientation = ScreenOrientation.Portrait)]
	public class NudgesListActivity : XFAuthenticatedBaseActivity
	{
		private INudgeService _nudgeService => ServiceFactory.Resolve<INudgeService>();

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			Page = new GenericListPage();
			base.OnCreate(savedInstanceState);
			var vm = (Page as GenericListPage).VM;
			// The list stays empty until this call completes, and OnCreate returns control to
			// Android at the await.
			vm.Model = await _nudgeService.GetNudgeGenericListModel();
		}
	}
}
