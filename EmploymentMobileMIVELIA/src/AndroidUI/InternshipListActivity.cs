/*
 * Fills an internship list screen from search criteria passed in as JSON. LoadMenuData
 * deserializes the text into job search criteria and asks the internship service for a list model.
 * It assigns that model to the generic list page's view model and runs its appearing logic, with a
 * progress indicator shown meanwhile.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms.Platform.Android;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Helpers;
using Android.Support.V4.Content;
using Android.OS;
using Newtonsoft.Json;
using Employment.Mobile.MIVELIA.XForms.Services;
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InternshipListActivity : GenericListActivity
    {
        IInternshipService _internshipService => ServiceFactory.Resolve<IInternshipService>();
        public override async void LoadMenuData(string data)
        {
            // Empty or non-JSON data leaves the list untouched and shows no progress indicator.
            if (!string.IsNullOrEmpty(data))
            {
                if (Base.Portable.Helpers.Utilities.IsJson(data))
                {
                    _messageService.ShowProgress("Searching");
                    var searchCriteria = JsonConvert.DeserializeObject<JobSearchCriteria>(data);
                    if (searchCriteria != null)
                    {
                        var pageVM = (Page as GenericListPage).VM;
                        pageVM.Model = await _internshipService.GetGenericInternshipListModel(searchCriteria);
                        await pageVM.OnAppearing();
                    }
                    // Placed outside the null check, so a null criteria result still clears the
                    // progress indicator.
                    _messageService.HideProgress();
                }
            }
        }
    }
}
