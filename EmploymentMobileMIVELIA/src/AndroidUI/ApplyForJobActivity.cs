/*
 * Hosts the apply-for-job page in a portrait activity and fills its view model from the menu data.
 * JSON data goes to the base handler. A numeric string is treated as a vacancy id: the vacancy is
 * fetched through the vacancy service and, when one comes back, it becomes the view model's model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.MIVELIA.XForms.Views.Jobs;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ApplyForJobActivity : XFAuthenticatedBaseActivity
    {
        /// <summary>
        /// Resolved from the service factory on each access rather than held in a field.
        /// </summary>
        IVacancyService _vacancyService => IoC.ServiceFactory.Resolve<IVacancyService>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Page = new ApplyForJobPage();
            base.OnCreate(savedInstanceState);
        }

        public override async void LoadMenuData(string data)
        {
            ApplyForJobVM _this = (Page as ApplyForJobPage).BindingContext as ApplyForJobVM;
            // Set before either branch, so the base URL applies whatever the data holds; data that
            // is neither JSON nor a number changes nothing else.
            _this.BaseUrl = "file:///android_asset/";
            if (data.IsJson())
            {
                base.LoadMenuData(data);
            }
            else if (data.IsLong())
            {
                await FetchAndAssignVacancy(System.Convert.ToInt64(data), _this);
            }
        }

        private async Task FetchAndAssignVacancy(long vacancyId, ApplyForJobVM applyForJobVM)
        {
            var vacancy = await _vacancyService.GetVacancy(vacancyId, "");
            // A null vacancy leaves the view model's existing model in place.
            if (vacancy!=null)
            {
                applyForJobVM.Model = vacancy;
            }
        }
    }
}
