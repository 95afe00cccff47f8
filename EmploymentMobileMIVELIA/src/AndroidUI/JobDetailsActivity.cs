/*
 * Shows a job or internship vacancy in a Forms page and handles its favourite, share and
 * view-logging actions. LoadMenuData turns the incoming data into a vacancy, either fetched by id
 * from the vacancy or internship service or deserialised whole, and stores it on the page view
 * model. The favourite menu item is refreshed from that model when the model, the menu or the
 * login state changes. Toggling it calls the service, records an analytics event and caches the
 * new state. The authentication-complete subscription is held only while the activity is resumed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Jobs;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.AndroidUI {
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JobDetailsActivity : XFBaseActivity {
        private IVacancyService _vacancyService => ServiceFactory.Resolve<IVacancyService>();
        private IInternshipService _internshipService => ServiceFactory.Resolve<IInternshipService>();
        
        private IMenuItem _favouriteMenuItem;
        /// <summary>
        /// Set only by a VacancySearchModel payload. It selects the internship service for fetching
        /// and hides the favourite item.
        /// </summary>
        private bool _isInternship = false;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState) {
            this.Page = new JobDetailsPage();
            base.OnCreate(savedInstanceState);
        }

        public override async void LoadMenuData(string data) {
            // Payload forms are tried in order: a search model with a positive VacancyId, then job
            // details with a positive JobID, then a full VacancyResult. A plain number such as
            // "12345" is fetched as vacancy 12345 using the current _isInternship value. Any other
            // text loads nothing but still reaches the view log.
            if (!string.IsNullOrEmpty(data)) {
                if (data.IsJson()) {
                    var model = JsonConvert.DeserializeObject<VacancySearchModel>(data);
                    if (model?.VacancyId > 0) {
                        _isInternship = model.IsInternship;
                        await FetchAndAssignVacancy(model.VacancyId);
                    }
                    else {
                        var jobDetails = JsonConvert.DeserializeObject<JobDetails>(data);
                        
                        if (jobDetails?.JobID > 0) {
                            await FetchAndAssignVacancy(jobDetails.JobID);
                        }
                        else {
                            var vacancyResult = JsonConvert.DeserializeObject<VacancyResult>(data);
                            AssignVacancy(vacancyResult);
                        }
                    }
                }
                else if (data.IsLong()) {
                    await FetchAndAssignVacancy(Convert.ToInt64(data));
                }
                await LogVacancyView();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            MenuInflater.Inflate(Resource.Menu.JobDetailsMenu, menu);
            
            // The vacancy may have loaded before this item existed, and SetFavouriteJobState did
            // nothing then, so the state is applied here from the model.
            _favouriteMenuItem = menu.FindItem(Resource.Id.JobDetailsFavourite);
            var rtn = base.OnCreateOptionsMenu(menu);
            
            var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
            if (pageVM?.Model?.VacancyModel != null) {
                SetFavouriteJobState(pageVM.Model.VacancyModel.IsFavourite);
            }
            return rtn;
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (item.ItemId) {
                case Resource.Id.JobDetailsFavourite:
                    // Blocks until the save completes, so the menu state is updated before the
                    // handler returns.
                    AsyncHelpers.RunSync(SaveFavouriteSelection);
                    break;

                case Resource.Id.shareMenuAction:
                    ShareVacancy();
                    break;
                
                // Handles the up arrow and any other item, which act as back.
                default:
                    this.OnBackPressed();
                    break;
            }

            return true;
        }

        protected override void OnPause() {
            base.OnPause();
            
            // Paired with the subscription in OnResume, so login messages are handled only while
            // this screen is in the foreground.
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete");
        }

        protected override void OnResume() {
            base.OnResume();

            // Removing any existing subscription first keeps at most one handler registered.
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete");
            // After a login completes, the favourite item's visibility is recalculated and the
            // view is logged, which was skipped while signed out.
            MessagingCenter.Subscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete", async (value) => {
                Log.Verbose($"JobDetailActivity.OnResume: OAuth.AuthenticationComplete event, IsAuthenticated:{AuthenticationController.IsAuthenticated}");
                
                var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
                SetFavouriteJobState(pageVM.Model?.VacancyModel?.IsFavourite ?? false);
                await LogVacancyView();
            });
            
            var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
            SetFavouriteJobState(pageVM.Model?.VacancyModel?.IsFavourite ?? false);
        }

        private async Task SaveFavouriteSelection() {
            var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
            if (pageVM.Model?.VacancyModel != null && _favouriteMenuItem != null) {
                string action;
                bool commitState;
                // A checked item means the vacancy is currently a favourite, so this removes it.
                // The flag becomes false only when the delete succeeds, and commitState records
                // that success. For example, a delete returning true gives IsFavourite false and
                // an operation of "succeeded".
                if (_favouriteMenuItem.IsChecked) {
                    pageVM.Model.VacancyModel.IsFavourite = !(await _vacancyService.DeleteFavouriteJob(pageVM.Model.VacancyModel.VacancyId));
                    action = "favourite_removed";
                    commitState = !pageVM.Model.VacancyModel.IsFavourite;
                }
                else {
                    // The add result is both the new flag and the success state, so a failed add
                    // leaves the vacancy unfavourited.
                    commitState = pageVM.Model.VacancyModel.IsFavourite = (await _vacancyService.FavouriteJob(pageVM.Model.VacancyModel.VacancyId));
                    action = "favourited";
                }

                _trackService.TrackEvent(AnalyticsConstants.Events.FAVOURITE_VACANCY_CHANGE, new Dictionary<string, string> {
                    {AnalyticsConstants.CustomDimensions.ACTION, action},
                    {AnalyticsConstants.CustomDimensions.VACANCY_ID, $"{pageVM.Model.VacancyModel.VacancyId}"},
                    {AnalyticsConstants.CustomDimensions.OPERATION, commitState? "succeeded" : "failed"},

                });
                SetFavouriteJobState(pageVM.Model.VacancyModel.IsFavourite);
                
                // This is required for mobile adjusting with user touch changes and then refetching from the api.
                _cacheProvider.Set("JobDetails_FavouriteStateChanged", pageVM.Model.VacancyModel, _cacheProvider.TenMinutes, Base.Portable.Models.CacheClassification.Session, expiredEvent: null);
            }
        }

        private void ShareVacancy() {
            var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
            Intent sharingIntent = new Intent(Intent.ActionSend);
            // The shared text comes from the view model, and the subject is fixed.
            sharingIntent.SetType("text/plain");

            sharingIntent.PutExtra(Intent.ExtraText, pageVM.ShareJobText);
            sharingIntent.PutExtra(Intent.ExtraSubject, "Check out this JobSearch job");

            this.StartActivity(sharingIntent);
        }
        
        private async Task LogVacancyView() {
            // Views are not logged when the user is signed out, and a model without a positive
            // VacancyId is skipped.
            if (AuthenticationController.IsAuthenticated) {
                var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
                if (pageVM.Model?.VacancyModel?.VacancyId > 0) {
                    await _vacancyService.LogVacancyView(pageVM.Model.VacancyModel.VacancyId);
                }
            }
        }

        private void SetFavouriteJobState(bool isFavourited) {
            if (_favouriteMenuItem != null) {
                // Hidden for signed-out users and for internships, though the checked state and
                // icon are still updated.
                _favouriteMenuItem.SetVisible(AuthenticationController.IsAuthenticated && !_isInternship);
                _favouriteMenuItem.SetChecked(isFavourited);
                _favouriteMenuItem.SetIcon(isFavourited ? Resource.Drawable.Favourite_24dp : Resource.Drawable.Favourite_border_24dp);
            }
        }
        
        private async Task FetchAndAssignVacancy(long vacancyId) {
            var vacancyResult =
                _isInternship ? await _internshipService.GetVacancyAsVacancyResult(vacancyId) : await _vacancyService.GetVacancy(vacancyId);
            AssignVacancy(vacancyResult);
        }

        private void AssignVacancy(VacancyResult vacancyResult) {
            // A null result leaves the previous model and title in place.
            if (vacancyResult != null) {
                var pageVM = (Page as JobDetailsPage)?.BindingContext as JobDetailsVM;
                pageVM.BaseUrl = "file:///android_asset/";
                pageVM.Model = vacancyResult;
                SetFavouriteJobState(pageVM.Model.VacancyModel?.IsFavourite ?? false);
                Title = pageVM.Title;
            }
        }
    }
}
