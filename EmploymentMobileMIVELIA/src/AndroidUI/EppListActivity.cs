/*
 * Shows job plans on a portrait list screen built on the authenticated base activity. A generic
 * list page is created first, then the job plan service supplies the list model asynchronously and
 * its listeners are hooked up.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Job Plans", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EppListActivity : XFAuthenticatedBaseActivity
    {
        /// <summary>
        /// Resolved anew on each access rather than stored in a field.
        /// </summary>
        IJobPlanService _jobPlanService => ServiceFactory.Resolve<IJobPlanService>();

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new GenericListPage();
            base.OnCreate(savedInstanceState);
            var pageVM = (Page as GenericListPage).VM;
            pageVM.Model = await _jobPlanService.GetJobPlanGenericListModel();
            // Runs only after the model has been assigned, and receives the activity title.
            _jobPlanService.AssignListeners(Title);
        }
    }
}
