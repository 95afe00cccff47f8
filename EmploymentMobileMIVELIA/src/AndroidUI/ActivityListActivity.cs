/*
 * Shows a list of activities found by a search. LoadMenuData reads JSON search criteria, gets a
 * ready-built list model from the activity service, attaches list messaging through the
 * controller, gives the model to the page's view model and then runs its appearing logic. A sort
 * notification bar is added only when the view model allows sorting and the model has sort
 * options.
 */
using Android.App;
using Android.Content.PM;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Newtonsoft.Json;
using System.Linq;

namespace Employment.Mobile.MIVELIA.AndroidUI {
    [Activity(Label = "Activity List", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityListActivity : GenericListActivity {
        private IActivityService _activityService => ServiceFactory.Resolve<IActivityService>();
        private ActivityListController _activityListController => ServiceFactory.Resolve<ActivityListController>();

        public override async void LoadMenuData(string data) {
            // Empty or non-JSON data is ignored and no progress is shown. Once progress is shown,
            // it is hidden whether or not the criteria deserialise.
            if (!string.IsNullOrEmpty(data) && data.IsJson()) {
                _messageService.ShowProgress("Searching", null);
                var searchCriteria = JsonConvert.DeserializeObject<ActivitySearchCriteria>(data);
                if (searchCriteria != null) {
                    var pageVM = (Page as GenericListPage)?.VM;
                    var genericList = await _activityService.GetGenericActivitiesListModel(searchCriteria);
                    this.Title = genericList.Title;
                    _activityListController.AssignActivityListMessaging(genericList, searchCriteria);
                    pageVM.Model = genericList;

                    if (pageVM.CanSort) {
                        if (pageVM.Model.SortBy?.Any() ?? false)
                            CreateNotificationBar(pageVM.Model.SortBy);
                    }

                    await pageVM.OnAppearing();
                }

                _messageService.HideProgress();
            }
        }
    }
}
