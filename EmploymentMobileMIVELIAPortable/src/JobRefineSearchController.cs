using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using System.Text.RegularExpressions;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Drives the refine-search page: fills the pickers from ADW code lists, copies a
    /// JobSearchCriteria into the view and writes the user's choices back. LoadSearchCriteria must
    /// run before SaveSearchCriteria or GPSIconClicked do anything.
    /// </summary>
    public class JobRefineSearchController
    {
        #region Properties

        /// <summary>
        /// flag to indicate if search params are loaded
        /// </summary>
        private bool loaded;

        /// <summary>
        /// view for the job search page
        /// </summary>
        private IJobRefineSearchView view;

        /// <summary>
        /// JobSearchCriteria model
        /// </summary>
        private JobSearchCriteria jsc;

        /// <summary>
        /// Location Service used to access the ILocationService implementation
        /// </summary>
        private ILocationService locationService { get { return IoC.ServiceFactory.Resolve<ILocationService>(); } }

        /// <summary>
        /// The current device location
        /// </summary>
        private GeoPosition CurrentLocation;

        /// <summary>
        /// Message Service
        /// </summary>
        private IMessageService messageService { get { return IoC.ServiceFactory.Resolve<IMessageService>(); } }

        /// <summary>
        /// Adw Service
        /// </summary>
        private IAdwService AdwService { get { return IoC.ServiceFactory.Resolve<IAdwService>(); } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="view">IJobRefineSearchView implementation</param>
        public JobRefineSearchController(IJobRefineSearchView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Call when the view need to load ADW Code data.
        /// </summary>
        public async Task InitializeView()
        {
            List<AdwCode> jobTypeList = null;
            List<AdwCode> jobAgesList = null;
            List<AdwCode> occupationList = null;
            List<AdwCode> distanceList = null;

            // All four lists are fetched inside one progress dialog. A list whose fetch leaves it
            // null is skipped below and its picker is left unset.
            await messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
            {
                jobTypeList = await AdwService.GetAdwCodes("TFP", true);
                jobAgesList = await AdwService.GetAdwCodes("SFD", true);
                distanceList = await AdwService.GetAdwCodes("JDK", true, true);
                occupationList = await AdwService.GetAdwCodes("OC1", true);
            });

            //Job type data
            if (jobTypeList != null)
            {
                // The "All" entry has an empty code, so picking it clears that filter.
                jobTypeList.Insert(0, new AdwCode { Code = string.Empty, Description = "All" });
                view.ListJobType = jobTypeList.ToArray();
            }

            //Job ages list
            if (jobAgesList != null)
            {
                // Codes are sorted by numeric value, not as text, so "5" comes before "10". A code
                // that is not an integer makes int.Parse throw and ends InitializeView.
                var sortedList = jobAgesList.OrderBy(item => int.Parse(item.Code)).ToList();

                sortedList.Insert(0, new AdwCode { Code = string.Empty, Description = "All" });
                view.ListJobAges = sortedList.ToArray();
            }

            //Sort by list

            var sortList = new List<AdwCode>();
            // Sort options are fixed here rather than loaded, and their codes "1" to "3" are what
            // SelectedSoryByCode returns.
            sortList.Insert(0, new AdwCode() { Code = "1", Description = "Date Added" });
            sortList.Insert(1, new AdwCode() { Code = "2", Description = "Vacancy Title" });
            sortList.Insert(2, new AdwCode() { Code = "3", Description = "Vacancy Location" });
            view.ListSortBy = sortList.ToArray();

            //Distance list
            if (distanceList != null)
            {
                // Distance has no "All" entry, so a radius is always one of the listed codes. The
                // default of 50 only has effect if "50" is one of those codes.
                var sortedList = distanceList.OrderBy(item => int.Parse(item.Code));
                view.ListDistance = sortedList.ToArray();
                view.SelectedDistance = "50";
            }

            //Occupation list
            if (occupationList != null)
            {
                occupationList.Insert(0, new AdwCode { Code = string.Empty, Description = "All" });
                view.ListOccupation = occupationList.ToArray();
            }

            //Displaying of controls by opening view.            
            view.IsDistanceDropDownVisible = false;
            // The page opens in postcode/suburb mode: the GPS icon is shown and the distance
            // picker is hidden until a location is set.
            view.ShowGPSIcon = true;
            view.EnablePostcodeSuburb = true;
        }

        /// <summary>
        /// load in the job search criteria as object, and assigns selected pages ui to
        /// criteria values also
        /// </summary>
        /// <param name="jsc"></param>
        public void LoadSearchCriteria(JobSearchCriteria jsc)
        {
            //assign job search criteria that was passed in
            this.jsc = jsc;

            //update ui with data
            view.SelectedJobTypeCode = jsc.JobTypeCode;
            view.SelectedJobAgesCode = jsc.JobAgesCode;
            // An empty sort code becomes null so that no sort option is shown as selected.
            view.SelectedSoryByCode = string.IsNullOrEmpty(jsc.SortByCode) ? null : jsc.SortByCode;
            // A radius of 0 maps to null, so no distance is shown as selected.
            view.SelectedDistance = GetDistanceCode(jsc.Radius);
            view.SelectedOccupationCode = jsc.OccupationCode;
            view.ExcludeSimilarResults = jsc.ExcludeSimilarResults;

            //Set search mode
            //Location based search mode is when search query parameter (Search Type/SearchType) is blank or value is not Occupation
            if (jsc.SearchType != "Occupation")
            {
                // Any SearchType other than "Occupation", including a blank one, counts as a
                // location search.
                view.IsLocationBasedSearchMode = true;
            }
            else
            {
                view.IsLocationBasedSearchMode = false;
            }
            //The location values are estimated since we are using different resolution in mobile compared to the web
            //So its difficult to get an exact match for longitude and latitude
            if (!jsc.Longitude.AlmostEquals(0d, 1e-07) || !jsc.Latitude.AlmostEquals(0d, 1e-07))
            {
                view.PostcodeSuburb = "My current location";
                view.IsDistanceDropDownVisible = true;
                view.ShowGPSIcon = false;
                view.EnablePostcodeSuburb = false;
            }
            else if (!string.IsNullOrEmpty(jsc.PostCode))
            {
                view.PostcodeSuburb = jsc.PostCode;
            }
            else if (!string.IsNullOrEmpty(jsc.Suburb))
            {
                view.PostcodeSuburb = jsc.Suburb;
            }

            //set flag so data takes affect
            loaded = true;
        }

        /// <summary>
        /// Save search criteria data to Jsc model
        /// </summary>
        public void SaveSearchCriteria()
        {
            // If criteria were never loaded, navigation passes null with false instead of
            // dereferencing jsc.
            if (!loaded)
            {
                view.NavigateToJobListView(null, false);
                return;
            }

            //load them up in the job search critera object            
            jsc.JobTypeCode = view.SelectedJobTypeCode;
            jsc.JobAgesCode = view.SelectedJobAgesCode;
            jsc.SortByCode = view.SelectedSoryByCode;


            //Location-based search mode
            if (jsc.SearchType != "Occupation")
            {
                jsc.OccupationCode = view.SelectedOccupationCode;
            }

            //reset the page,so that it performs a new search, we dont want to call the
            //next page that was being tracked back from search result
            jsc.Page = 1;

            //Determine near by option
            if (jsc.Longitude.AlmostEquals(0d, 1e-07) && jsc.Latitude.AlmostEquals(0d, 1e-07))
            {
                jsc.Radius = 0;

                // A null PostcodeSuburb makes Regex.IsMatch throw, so the view must return a
                // string.
                if (Regex.IsMatch(view.PostcodeSuburb, "^\\d{3,4}$"))
                {
                    //postcode search
                    //we select set the postcode...rest should to be blank
                    jsc.PostCode = view.PostcodeSuburb;
                    jsc.Suburb = String.Empty;
                }
                else
                {
                    //suburb search
                    //we select set the suburb...rest to be blank
                    jsc.Suburb = view.PostcodeSuburb;
                    jsc.PostCode = String.Empty;
                }
            }
            else
            {
                float distance;
                // If parsing fails, or nothing is selected, the radius becomes 0.
                float.TryParse(view.SelectedDistance, out distance);
                jsc.Radius = distance;
            }

            jsc.ExcludeSimilarResults = view.ExcludeSimilarResults;
            //jump to the next screen passing the search criteria
            view.NavigateToJobListView(jsc, true);
        }

        /// <summary>
        /// Handle GPS icon click
        /// </summary>
        public async Task GPSIconClicked()
        {
            if (!loaded)
            {
                return;
            }

            // The icon's visibility doubles as the toggle state: shown means no location is set
            // yet.
            if (view.ShowGPSIcon)
            {
                await SetCurrentLocation();
            }
            else
            {
                RemoveCurrentLocation();
            }
        }

        /// <summary>
        /// Set current device location
        /// </summary>
        public async Task SetCurrentLocation()
        {
            try
            {
                // Any exception, or a null position, leaves the criteria unchanged and shows the
                // same alert.
                await messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Getting your location...", async () =>
                {
                    CurrentLocation = await locationService.GetCurrentLocation();
                });

                if (CurrentLocation != null)
                {
                    view.PostcodeSuburb = "My current location";
                    view.IsDistanceDropDownVisible = true;
                    view.ShowGPSIcon = false;
                    view.EnablePostcodeSuburb = false;
                    view.SelectedDistance = "50";
                    jsc.Longitude = CurrentLocation.Longitude;
                    jsc.Latitude = CurrentLocation.Latitude;
                    // Postcode and suburb are cleared so that Save treats this as a coordinate
                    // search.
                    jsc.PostCode = string.Empty;
                    jsc.Suburb = string.Empty;
                }
                else
                {
                    messageService.DisplayAlertMessageDialog("Error", "Unable to determine your current location. Please try again later.", false);
                }
            }
            catch (Exception)
            {
                messageService.DisplayAlertMessageDialog("Error", "Unable to determine your current location. Please try again later.", false);
            }
        }

        /// <summary>
        /// Remove current device location
        /// </summary>
        public void RemoveCurrentLocation()
        {
            // Both coordinates go back to exactly zero, so the near-zero checks in Load and Save
            // see no location.
            jsc.Longitude = 0d;
            jsc.Latitude = 0d;
            jsc.Radius = 0f;

            view.PostcodeSuburb = string.Empty;
            view.IsDistanceDropDownVisible = false;
            view.ShowGPSIcon = true;
            view.EnablePostcodeSuburb = true;
        }

        /// <summary>
        /// Resolve distance code based on radius.
        /// </summary>
        private static string GetDistanceCode(float radius)
        {
            if (!radius.Equals(0))
            {
                // Rounds to the nearest integer, so 49.6 becomes "50", to match the distance
                // codes.
                return Convert.ToInt32(radius).ToString();
            }

            return null;
        }
        #endregion
    }
}
