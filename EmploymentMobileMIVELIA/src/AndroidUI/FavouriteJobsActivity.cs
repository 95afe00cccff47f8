/*
 * Shows the user's favourite jobs in the generic list page. After the base creation step it loads
 * the favourites list model from the vacancy service. It then hands that model to the vacancy list
 * controller for its messaging and runs the page view model's appearing logic.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Favourite Jobs", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FavouriteJobsActivity : GenericListActivity
    {
        IVacancyService _vacancyService => IoC.ServiceFactory.Resolve<IVacancyService>();
        VacancyListController _vacancyListController => IoC.ServiceFactory.Resolve<VacancyListController>();
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new GenericListPage();
            base.OnCreate(savedInstanceState);
            // The view model is read only after base.OnCreate. The model is loaded before
            // messaging is wired and before OnAppearing runs, so both work on the loaded list.
            var pageVM = (Page as GenericListPage).VM;
           pageVM.Model = await _vacancyService.GetGenericJobFavouritesListModel();
            _vacancyListController.AssignVacancyFavouritesMessaging(pageVM.Model);
            await pageVM.OnAppearing();
        }
    }
}
