/*
 * Drives the dashboard job search card, where the user enters keywords, picks a location and
 * starts a search. A search that passes validation stores non-empty keywords as an "FJSK"
 * favourite, which later feeds the keyword suggestions, and then opens the results screen with the
 * criteria serialized as JSON. The location list is fetched once, cached in _locations and shown
 * as a popup picker grouped by state. The picked item comes back through a MessagingCenter message
 * named with _pickerReason. That subscription exists only between OnAppearing and OnDisappearing,
 * so a selection made while the view is not showing is not applied.
 */
namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Employment.Mobile.MIVELIA.Portable;
    using Employment.Mobile.MIVELIA.Portable.Models.Forms;
    using Employment.Mobile.MIVELIA.Portable.Models.Job;
    using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
    using Employment.Mobile.MIVELIA.Portable.Services.Interface;
    using Employment.Mobile.MIVELIA.XForms.Helpers;
    using Employment.Mobile.MIVELIA.XForms.VMs.Common;
    using Employment.Mobile.MIVELIA.XForms.Views.Common;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.Base.Portable.Models.Addresses;
    using Location = Employment.Mobile.Base.Portable.Models.Addresses.Location;
    using Newtonsoft.Json;
    using Serilog;
    using Serilog.Core;
    using Xamarin.Forms;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Services;

    public class JobSearchVM : DashboardBaseVM
    {
        /// <summary>
        /// Resolved again from the service factory on every access rather than stored.
        /// </summary>
        private IFavouriteService _favoriteService => ServiceFactory.Resolve<IFavouriteService>();

        private IAddressService _addressService => ServiceFactory.Resolve<IAddressService>();

        private LocationController _locationController => new LocationController();

        /// <summary>
        /// Forms the suffix of the MessagingCenter message name, so the picker and the subscription
        /// in OnAppearing must use the same value.
        /// </summary>
        private string _pickerReason = "LocationSelect";

        private string _jobTitleOrKeywords = string.Empty;

        /// <summary>
        /// Holds every fetched location, including those with blank labels; it stays null until the
        /// first successful fetch.
        /// </summary>
        private List<Location> _locations;
        private string _jobTitleOrKeywordsErrorMessage;
        private string _locationErrorMessage;

        private Location _selectedLocation;

        public ICommand JobSearchCommand => new Command(async () => await this.PerformSearch());

        public ICommand AdvancedJobSearchCommand => new Command(async () => await OpenAdvancedSearch());

        public ICommand NavigateCommand => new Command(NavigateToJobSearchAdvanced);

        public ICommand GetLocationsCommand => new Command(async () => await this.DisplayLocationPicker());

        public ICommand ClearLocations => new Command(OnClearLocation);

        /// <summary>
        /// Falls back to a prompt when nothing is selected; LocationTextColor greys it out in that
        /// same case.
        /// </summary>
        public string LocationText => SelectedLocation?.DisplayLabel ?? "Select a location";

        public Color LocationTextColor => SelectedLocation != null ? Color.Black : Color.Gray;

        public string JobTitleOrKeywords
        {
            get { return this._jobTitleOrKeywords; }
            set { this.SetProperty(ref this._jobTitleOrKeywords, value, nameof(this.JobTitleOrKeywords)); }
        }

        public string JobTitleOrKeywordsErrorMessage
        {
            get { return this._jobTitleOrKeywordsErrorMessage; }
            set { this.SetProperty(ref this._jobTitleOrKeywordsErrorMessage, value, nameof(this.JobTitleOrKeywordsErrorMessage)); }
        }

        public string LocationErrorMessage
        {
            get { return this._locationErrorMessage; }
            set { this.SetProperty(ref this._locationErrorMessage, value, nameof(this.LocationErrorMessage)); }
        }

        public Location SelectedLocation
        {
            get
            {
                return this._selectedLocation;
            }

            set
            {
                // LocationText and LocationTextColor both depend on the selection, so their change
                // notifications are raised only when the selection actually changes.
                if (this.SetProperty(ref this._selectedLocation, value, nameof(this.SelectedLocation)))
                {
                    OnPropertyChanged(nameof(this.LocationText));
                    OnPropertyChanged(nameof(this.LocationTextColor));
                }
            }
        }

        /// <summary>
        /// Virtual so that a derived view model can build richer criteria. Here only the keywords
        /// and the location code are set.
        /// </summary>
        protected virtual VacancySearchCriteria GetSearchCriteria(string keywords, string location)
        {
            return new VacancySearchCriteria
            {
                Keyword = keywords,
                Location = location
            };
        }

        protected virtual bool ValidateSearchCriteria()
        {
            bool valid = false;

            // A null keyword passes, because the lifted comparison null > 150 is false. For
            // example, 150 characters is valid, while 151 shows the alert and returns false.
            if (JobTitleOrKeywords?.Length > 150)
            {
                this._messageService.DisplayAlertMessageDialog("Error", "Job title field cannot contain more than 150 characters", false);
            }
            else
            {
                valid = true;
            }

            return valid;
        }

        private async Task PerformSearch()
        {
            if (_busyRefreshing)
            {
                return;
            }

            if (ValidateSearchCriteria())
            {
                // With no location selected, an empty string is sent as the location code rather
                // than null.
                var criteria = GetSearchCriteria(JobTitleOrKeywords, SelectedLocation?.LocationCode ?? string.Empty);

                // Only non-empty keywords are remembered; the text's hash code serves as the
                // favourite's id and the text itself is stored as its data.
                if (!string.IsNullOrEmpty(JobTitleOrKeywords))
                {
                    await this._favoriteService.AddFavourite("FJSK", $"{JobTitleOrKeywords.GetHashCode()}", string.Empty, JobTitleOrKeywords);
                }

                this._trackService.TrackEvent("PerformSearch", new Dictionary<string, string>
                    {
                        { "screen", "JobSearch" },
                        { "search_type", "Jobs" },
                        { "keywords", criteria.Keyword },
                        { "locaation", criteria.Location },
                    });

                // The results screen receives the criteria as JSON in the link's Data.
                this._navigateToScreen.StartView(new LinkItem("Vacancy search results", "JobsList")
                {
                    Data = JsonConvert.SerializeObject(criteria)
                });
            }
        }

        private async Task OpenAdvancedSearch()
        {
            if (_busyRefreshing)
            {
                return;
            }

            // Unlike NavigateToJobSearchAdvanced, this passes the current keywords and the whole
            // selected Location, so the advanced screen can start prefilled.
            this._navigateToScreen.StartView(new LinkItem("Job search advanced", "JobsAdvancedSearch")
            {
                Data = JsonConvert.SerializeObject(new JobSearchModel
                {
                    Keywords = JobTitleOrKeywords,
                    Location = SelectedLocation
                })
            });
        }

        private async Task DisplayLocationPicker()
        {
            // fetch and cache them
            if (this._locations == null)
            {
                // If the service returns null, nothing is cached and the fetch is tried again on
                // the next tap.
                this._locations = await this._addressService.GetLocations();
            }

            // Locations with blank labels are dropped, because the label is both what the picker
            // shows and how a picked item is matched back.
            var locations =
                this._locations?
                    .Where(l => !string.IsNullOrWhiteSpace(l.DisplayLabel))
                    .GroupBy(l => l.StateCode);

            // With no usable locations, no popup is shown and the tap has no visible effect.
            if (locations != null && locations.Any())
            {
                var genericPicker = new GenericPicker();

                genericPicker.VM.GenericPickerModel = new GenericPickerModel
                {
                    PickerGroupsList = locations.Select(s => new GenericPickerGroup(s.FirstOrDefault()?.State, s.Select(l => new PickerItem
                    {
                        GroupTitle = l.State,
                        ItemContent = l.DisplayLabel
                    }).ToList())).ToList(),
                    Reason = this._pickerReason,
                    PickerTitle = "Select a location"
                };

                await PopupNavigation.Instance.PushAsync(genericPicker, true);
            }
        }

        public void ClearCache()
        {
            Serilog.Log.Verbose($"{nameof(JobSearchVM)}.{nameof(ClearCache)}: Clearing stored data.");
            // Evicts cache entries of the UseCheckDataClearance classification, giving Cleared as
            // the reason; OnDisappearing calls this each time the view hides.
            this._cacheProvider.ClearCache(Employment.Mobile.Base.Portable.Models.CacheClassification.UseCheckDataClearance, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.Cleared);
        }

        public async Task<List<string>> JobKeywordSuggestions(string keyWordsEntered = "")
        {
            // Reads the same "FJSK" favourites that PerformSearch writes.
            var favorites = await this._favoriteService.ListFavourites("FJSK", string.Empty);

            if (!string.IsNullOrEmpty(keyWordsEntered))
            {
                // The prefix match ignores case, so "dev" matches a saved "Developer". An empty
                // argument skips filtering.
                favorites = favorites.Where(item => item.Data.StartsWith(keyWordsEntered, StringComparison.OrdinalIgnoreCase));
            }

            // At most 10 suggestions are returned, in the order the favourite service lists them.
            return favorites.Select(item => item.Data).Take(10).ToList();
        }

        public void NavigateToJobSearchAdvanced()
        {
            if (_busyRefreshing)
            {
                return;
            }

            Log.Verbose($"{nameof(JobSearchVM)}.NavigateToJobSearch");

            this._trackService.TrackEvent("jobsearch_advanced", new Dictionary<string, string> { { "screen", "JobSearch" } });

            // Opens the advanced search screen empty, without carrying over the current keywords
            // or location.
            this._navigateToScreen.StartView(new LinkItem("Job Search Advanced", "JobsAdvancedSearch"));
        }

        public override async Task OnAppearing()
        {
            await base.OnAppearing();

            // The picker result is matched back to a cached location by its label. When labels
            // repeat, the first match wins; when none match, SelectedLocation becomes null.
            MessagingCenter.Subscribe<PickerItem>(this, $"GenericPicker.OnSelectedItem.{this._pickerReason}", (sender) =>
            {
                if (sender != null)
                {
                    this.SelectedLocation = this._locations?.FirstOrDefault(l => l.DisplayLabel == sender.ItemContent);
                }
            });
        }

        public async override Task OnDisappearing()
        {
            await base.OnDisappearing();

            // Must use the same message name as the subscription made in OnAppearing, or the
            // handler would stay registered after the view hides.
            MessagingCenter.Unsubscribe<PickerItem>(this, $"GenericPicker.OnSelectedItem.{this._pickerReason}");

            this.ClearCache();
        }

        public void OnClearLocation()
        {
            // Setting null through the property also resets LocationText to the prompt and its
            // colour to gray.
            this.SelectedLocation = null;

            this._trackService.TrackEvent("clear_location", new Dictionary<string, string>
            {
                { "screen", "JobSearch" }
            });
        }

        public void OnClearKeywords()
        {
            this.JobTitleOrKeywords = string.Empty;
            this._trackService.TrackEvent("clear_keywords", new Dictionary<string, string>
            {
                { "screen", "JobSearch" }
            });
        }
    }
}
