/*
 * Loads the user's saved job searches, which are kept as favourites of kind "FJS" holding JSON
 * data. Each one becomes a JobSearchCriteria plus a readable description for the view, and the
 * controller can open a vacancy search or remove a favourite by list position. The jobSearches
 * list and the description list are filled in the same order, so a position from the view indexes
 * both. Removing a favourite reloads everything.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class FavouriteJobSearchesController
    {
        private IFavouriteJobSearchesView view;
        private IList<JobSearchCriteria> jobSearches;
        /// <summary>
        /// These services are resolved on every access, unlike the message service below, which is
        /// resolved once when the controller is created.
        /// </summary>
        private INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();
        private IFavouriteService _favouriteService => ServiceFactory.Resolve<IFavouriteService>();
        private IAddressService _addressService => ServiceFactory.Resolve<IAddressService>();
        private IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();
        private IMessageService _messageService = ServiceFactory.Resolve<IMessageService>();
        private List<AdwCode> locationList;

        public FavouriteJobSearchesController(IFavouriteJobSearchesView view)
        {
            this.view = view;
        }

        public async Task LoadFavouriteSearches()
        {
            // Reset before loading so a reload does not append to the old results.
            jobSearches = new List<JobSearchCriteria>();
            var searchDescriptions = new List<string>();
            await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
            {
                var response = await _favouriteService.ListFavourites("FJS", string.Empty);
                if (response?.Count() > 0)
                {
                    // Regions are preferred for turning location codes into text; if none come
                    // back, the "AML" ADW code list is used.
                    var regions = await _addressService.GetRegions();
                    if (regions != null)
                    {
                        locationList = regions.Select(item => new AdwCode(item.Code, item.Description)).ToList();
                    }
                    else
                    {
                        var aml = await _adwService.GetAdwCodes("AML", true, true);
                        locationList = aml;
                    }
                    foreach (var fav in response)
                    {
                        var jobSearch = JsonConvert.DeserializeObject<JobSearchCriteria>(fav.Data);
                        jobSearches.Add(jobSearch);
                        // Descriptions are built one at a time in favourite order, matching the
                        // order of jobSearches.
                        searchDescriptions.Add(await jobSearch.GetDescription(_adwService, locationList));
                    }
                }
            });

            view.FavouriteList = searchDescriptions;

            // The empty message depends on the parsed searches, so it also shows when the
            // favourite call returned nothing.
            if (jobSearches.Count == 0)
            {
                view.Message = "You do not currently have any saved job searches";
            }
            else
            {
                view.Message = string.Empty;
            }
        }

        public void SelectJob(int position)
        {
            var item = this.jobSearches[position];

            if (item != null)
            {
                // The saved criteria is wrapped in a VacancySearchCriteria and passed as JSON to
                // the JobsList view.
                this._navigationService.StartView(new LinkItem("Vacancy search results", "JobsList") { Data = JsonConvert.SerializeObject(
                    new VacancySearchCriteria(item)) });
            }
        }

        public async void FavouriteClicked(int position)
        {
            // The favourite key is the criteria's GetHashCode as text; after removal the whole
            // list is reloaded so positions match the view again.
            await _favouriteService.RemoveFavourite("FJS", this.jobSearches[position].GetHashCode().ToString(), string.Empty);

            await LoadFavouriteSearches();
        }
    }
}
