/*
 * Adds the native bottom toolbar to the top-most Android activity when that activity's class name
 * appears in a fixed list of main screens. When it does, it also marks the page's view model so
 * the shared UI knows the toolbar is shown.
 */
using Android.App;
using Android.Views;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.AndroidUI.Views.Shared
{
    public class ToolbarView
    {
        /// <summary>
        /// Resolved once, when each ToolbarView is created.
        /// </summary>
        protected ITopMostViewService _topMostViewService = ServiceFactory.Resolve<ITopMostViewService>();

        private static readonly List<string> ScreensWithToolBar = new List<string> {
            // Landing and home pages
            "LandingActivity",
            "JobSeekerDashboardActivity",

            // Participation and history pages
            "ApplicationHistoryListActivity",
            "AppointmentListActivity",
            "NotificationActivity",
            "ResumeAndCoverLetterListActivity",

            // Other main pages
            "CareerProfileActivity",
            "ToDoListActivity",
            "ParticipationActivity",
            "JobSearchEffortActivity",
            "LocationEnterActivity",
            "JobSearchKeywordsEnterActivity"
        };

        private int PublicViewGroupId => Base.AndroidUI.Resource.Id.base_main_layout;

        protected bool ShowToolbar
        {
            get
            {
                // Matches on the simple class name without its namespace. A null top view gives a
                // null name, which is not in the list, so the result is false.
                return ScreensWithToolBar.Contains(_topMostViewService.view?.GetType().Name);
            }
        }

        public void InitiliseToolbar(BaseContentPage Page)
        {
            if (ShowToolbar)
            {
                var topScreen = _topMostViewService.view as Activity;
                // The top view may be something other than an Activity, in which case nothing is
                // added and the view model is left unchanged.
                if (topScreen != null)
                {
                    var parentViewGroup = (ViewGroup)topScreen.FindViewById(PublicViewGroupId);

                    ToolbarHelper.InitBottomToolbar(topScreen, parentViewGroup, false);

                    if (Page.BindingContext is XForms.VMs.BaseViewModel viewModel)
                    {
                        viewModel.ShowToolbar = true;
                    }
                }
            }
        }
    }
}
