/*
 * Runs a job search from JSON menu data and shows the results in the generic list page. The
 * criteria are deserialised and the vacancy service builds the list model. The vacancy list
 * controller then wires messaging for that model and criteria. Finally the page gets the model, an
 * optional sort bar and its appearing call, all between showing and hiding a progress indicator.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Jobs;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JobsListActivity : GenericListActivity
    {
        IVacancyService _vacancyService => IoC.ServiceFactory.Resolve<IVacancyService>();
        VacancyListController _vacancyListController => IoC.ServiceFactory.Resolve<VacancyListController>();
        public JobsListActivity()
        {
            // The constructor asks the controller to unsubscribe the vacancy list before any
            // search is loaded.
            _vacancyListController.UnSubscribeVacancyList();
        }

        public override async void LoadMenuData(string data)
        {
            // Null, empty or non-JSON data does nothing, and no progress indicator is shown.
            if (!string.IsNullOrEmpty(data) && data.IsJson())
            {
                _messageService.ShowProgress("Searching");
                var deSerializedObj = JsonConvert.DeserializeObject<VacancySearchCriteria>(data);
                if (deSerializedObj != null)
                {
                    var pageVM = (Page as GenericListPage).VM;
                    var pageVmData = await _vacancyService.GetGenericJobsListModel(deSerializedObj);
                    Title = pageVmData.Title;
                    _vacancyListController.AssignVacancyListMessaging(pageVmData, deSerializedObj);
                    pageVM.Model = pageVmData;
                    // The sort bar appears only when the view model allows sorting and the model
                    // has at least one sort option; a null SortBy list counts as none.
                    if (pageVM.CanSort && pageVM.Model.SortBy?.Count > 0)
                    {
                        CreateNotificationBar(pageVM.Model.SortBy);
                    }
                    await pageVM.OnAppearing();
                }
                // Also reached when deserialisation gives null, so the progress indicator is
                // hidden in that case too.
                _messageService.HideProgress();
            }
        }
    }
}
