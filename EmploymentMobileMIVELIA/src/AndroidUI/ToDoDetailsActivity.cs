/*
 * Opens the details screen for one task. The task is read from the session-and-persistent cache
 * and given to the details page's view model, all before base setup runs.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.XForms.Views.ToDo;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
	[Activity(Label = "To Do Details", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ToDoDetailsActivity : XFAuthenticatedBaseActivity
	{
		/// <summary>
		/// Field initializers run when the activity object is built, so the cache provider is
		/// resolved once per instance, before OnCreate reads from it.
		/// </summary>
		private ICacheProvider _cacheProvider = ServiceFactory.Resolve<ICacheProvider>();

		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			// The task comes from the cache entry under this key. It is set on the view model
			// before base.OnCreate.
			Page = new ToDoDetails();
			(Page as ToDoDetails).VM.Model = _cacheProvider.Get<MIVELIA.Portable.Models.ToDos.ToDo>("NavigateToToDoDetails.ToDoEvent",
				CacheClassification.SessionAndPersistent);
			base.OnCreate(savedInstanceState);
		}
	}
}
