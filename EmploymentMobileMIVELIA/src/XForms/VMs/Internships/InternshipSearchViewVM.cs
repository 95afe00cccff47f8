/*
 * View model for the internship search form. The user picks an occupation through an embedded
 * OccupationSelectorVM, types a location, and sets a radius. Search turns the chosen location text
 * into a "code/description" string, saves the location as a favourite, and opens the results view
 * with serialized JobSearchCriteria. Location suggestions come from recent favourites, from a
 * one-day cache of earlier results, or from LocationHelper matching. _lastSearchFieldType records
 * which source produced the latest suggestions, and PrepareSelectedLocation relies on it to map
 * the chosen text back to a code. Init must run first, because it configures the selector and sets
 * the default radius.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.LocationSearch;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class InternshipSearchViewVM : BaseViewModel
    {
        /// <summary>
        /// This is an expression-bodied property, so the service is resolved again on every access.
        /// </summary>
        private IFavouriteService _favoriteService => ServiceFactory.Resolve<IFavouriteService>();

        public ICommand OnSearchTapped => new Command(async () => await SearchInternships());

        /// <summary>
        /// Null when there is no selector or no occupation has been chosen; SearchInternships then
        /// sends an empty occupation code.
        /// </summary>
        public string SelectedOccupation => OccupationSelector?.SelectedOccupation?.Code;

        public string SelectedIndustry => OccupationSelector?.SelectedIndustry?.Code;

        public OccupationSelectorVM OccupationSelector { get; set; } = new OccupationSelectorVM();

        /// <summary>
        /// Written only when suggestions come from recent locations, the cache, or a fresh match;
        /// otherwise it keeps its previous value.
        /// </summary>
        private LocationSearchFieldType _lastSearchFieldType;
        private string _location;

        public string Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        private string _locationErrorMessage;

        public string LocationErrorMessage
        {
            get => _locationErrorMessage;
            set => SetProperty(ref _locationErrorMessage, value);
        }

        private int _searchRadius;

        public int SearchRadius
        {
            get => _searchRadius;
            // Rounds to the nearest multiple of 10 using integer division. For example, 47 becomes
            // 52/10*10 = 50, 44 becomes 49/10*10 = 40, and 45 rounds up to 50.
            set => SetProperty(ref _searchRadius, ((value + 5) / 10) * 10);
        }

        private bool _occupationsVisible;

        public bool OccupationsVisible
        {
            get => _occupationsVisible;
            set => SetProperty(ref _occupationsVisible, value);
        }

        private ObservableCollection<AdwCode> _industries;

        public ObservableCollection<AdwCode> Industries
        {
            get => _industries;
            set => SetProperty(ref _industries, value);
        }

        private ObservableCollection<AdwCode> _occupations;

        public ObservableCollection<AdwCode> Occupations
        {
            get => _occupations;
            set => SetProperty(ref _occupations, value);
        }

        public InternshipSearchViewVM()
        {
            // Only in the designer, this fills the radius with a random value from 10 to 199,
            // which the setter then rounds.
            if (DesignMode.IsDesignModeEnabled)
                SearchRadius = Constants.Random.Next(10, 200);
        }

        public override async Task Init()
        {
            // PageLoaded stays false until the selector has been configured and initialised and
            // the radius has been set.
            PageLoaded = false;

            OccupationSelector.OccupationSelector = new OccupationSelector()
            {
                DisableAutoComplete = true,
                DisplayInstructions = false,
                LabelTextSize = 16,
                LabelColor = "#191919"
            };

            await AddAndInitVMPage(OccupationSelector, true);

            // The default radius of 50 is already a multiple of 10, so the setter leaves it
            // unchanged.
            SearchRadius = 50;
            PageLoaded = true;
        }

        public async Task<List<string>> GetLocationSuggestions(string locationEntered = "")
        {
            // Only completion is awaited and the result is discarded, so this finishes before any
            // matching or suggestion building.
            await LocationHelper.GetRegionsList();

            // Null input becomes an empty key. The key is trimmed and lower-cased before
            // RemoveNonAlphanumeric runs, and the cache is looked up with this normalised form.
            var key = locationEntered?.Trim().ToLower() ?? string.Empty;
            key = Utilities.RemoveNonAlphanumeric(key);

            // An empty key lists up to 10 recent locations and sets the type so that
            // PrepareSelectedLocation resolves against favourites.
            if (string.IsNullOrEmpty(key))
            {
                _lastSearchFieldType = LocationSearchFieldType.RecentLocations;
                return await GetRecentLocations(10);
            }
            else if (key.Length <= 1)
            {
                return LocationHelper.AddMyLocation();
            }

            var cachedResults = _cacheProvider.Get<List<CachedSearchResult>>("PreviousSearchResults_ExcludeRegions", CacheClassification.LocationSearch);
            // Cache hits return the stored list and restore _lastSearchFieldType from the type
            // stored with it.
            if (cachedResults != null && cachedResults.Any(a => a.SearchKey.Equals(key)))
            {
                var cachedResult = cachedResults.First(a => a.SearchKey.Equals(key));
                _lastSearchFieldType = cachedResult.LocationSearchFieldType;
                return cachedResult.Results;
            }

            var searchMatchResults = await LocationHelper.GetMatchedLocations(key, true);

            // When nothing matches, nothing is cached and _lastSearchFieldType keeps whatever
            // value it had before.
            if (searchMatchResults.LocationSearchFieldType == LocationSearchFieldType.None)
            {
                return LocationHelper.AddMyLocation();
            }

            return CacheAndReturnSearchResults(key, searchMatchResults);
        }

        public void OnClearLocation()
        {
            Location = string.Empty;
        }

        /// <summary>
        /// When the cache goes past 50 entries, the 15 oldest by CachedAt are dropped. For example,
        /// 51 entries become 36.
        /// </summary>
        private readonly int _maxCacheSize = 50;
        private readonly int _cullCacheSize = 15;

        private List<string> CacheAndReturnSearchResults(string key, MatchedLocationResult searchResults)
        {
            // Null results or an empty result list give an empty list, which skips caching and
            // leaves _lastSearchFieldType unchanged.
            var suggestions = searchResults?.Results?.Select(code => code.Description)?.ToList() ?? new List<string>();

            if (suggestions.Any())
            {
                // The extra entry is added for every result type except MyLocation.
                if (searchResults.LocationSearchFieldType != LocationSearchFieldType.MyLocation)
                {
                    suggestions = LocationHelper.AddMyLocation(suggestions);
                }

                _lastSearchFieldType = searchResults.LocationSearchFieldType;

                // Read again before adding, so this new entry is appended to whatever other
                // searches have stored under the same cache key.
                var searchResultsCache = _cacheProvider.Get<List<CachedSearchResult>>("PreviousSearchResults_ExcludeRegions", CacheClassification.LocationSearch) ??
                    new List<CachedSearchResult>();

                searchResultsCache.Add(new CachedSearchResult()
                {
                    LocationSearchFieldType = searchResults.LocationSearchFieldType,
                    SearchKey = key,
                    Results = suggestions,
                    CachedAt = DateTimeHelper.CurrentDateTime
                });

                if (searchResultsCache.Count > _maxCacheSize)
                {
                    Log.Verbose($"{nameof(InternshipSearchViewVM)}.{nameof(CacheAndReturnSearchResults)}: Max cache " +
                        $"size {_maxCacheSize} exceeded, removing {_cullCacheSize} items from cache");

                    searchResultsCache = searchResultsCache
                        .OrderBy(a => a.CachedAt)
                        .Skip(_cullCacheSize).ToList();
                }

                // The whole list is written back with a one-day lifetime, replacing the stored
                // list.
                _cacheProvider.Set("PreviousSearchResults_ExcludeRegions",
                    searchResultsCache, _cacheProvider.OneDay, CacheClassification.LocationSearch);
            }

            return suggestions;
        }

        /// <summary>
        /// Returns "Code/Description" for a resolved location, and an empty string when the text is
        /// empty or cannot be resolved.
        /// </summary>
        private async Task<string> PrepareSelectedLocation(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return string.Empty;
            }

            AdwCode selectedLocation = null;

            // The current-location entry gets the code "GPS" directly and is not saved as a
            // favourite.
            if (location.Equals(Constants.MyCurrentLocation))
            {
                selectedLocation = new AdwCode("GPS", Constants.MyCurrentLocation);
            }
            else
            {
                // The text is resolved according to the source of the last suggestions. Any other
                // type, such as MyLocation or None, leaves selectedLocation null.
                switch (_lastSearchFieldType)
                {
                    case LocationSearchFieldType.RecentLocations:
                        {
                            var recentLocations = await GetRecentLocationsAsAdwCodes();
                            selectedLocation = recentLocations.FirstOrDefault(a => a.Description.Equals(location));
                            break;
                        }
                    case LocationSearchFieldType.State:
                    case LocationSearchFieldType.PostCode:
                    case LocationSearchFieldType.Both:
                        {
                            // Matching is rerun on the full chosen text, with the flag set to
                            // false, and only an exact description match is accepted.
                            var searchMatchResults = await LocationHelper.GetMatchedLocations(location, false);

                            if (searchMatchResults.LocationSearchFieldType != LocationSearchFieldType.None)
                            {
                                selectedLocation = searchMatchResults.Results.FirstOrDefault(a => a.Description.Equals(location));
                            }

                            break;
                        }
                }

                if (selectedLocation != null)
                {
                    // Saved under "FL", keyed by the location code, so it appears later in the
                    // recent-location suggestions.
                    await _favoriteService.AddFavourite<AdwCode>("FL", selectedLocation.Code, string.Empty, selectedLocation);
                }
            }

            return selectedLocation == null ? string.Empty : selectedLocation.Code + "/" + selectedLocation.Description;
        }

        private async Task<List<string>> GetRecentLocations(int limitResults = 10)
        {
            // My-location is added before the limit is applied, so it counts towards the 10
            // entries. A limit of zero or less returns the whole list.
            var cachedlocations = LocationHelper.AddMyLocation((await GetRecentLocationsAsAdwCodes()).Select(a => a.Description).ToList());

            if (limitResults > 0)
            {
                cachedlocations = cachedlocations.Take(limitResults).ToList();
            }

            return cachedlocations;
        }

        private async Task<List<AdwCode>> GetRecentLocationsAsAdwCodes()
        {
            var locations = await _favoriteService.ListFavourites("FL", string.Empty);

            // Each favourite's Data string is deserialised as an AdwCode.
            return locations.Select(item => JsonConvert.DeserializeObject<AdwCode>(item.Data)).ToList();
        }

        private async Task SearchInternships()
        {
            if (!string.IsNullOrEmpty(Location))
            {
                // If the text cannot be resolved, LocationCode is empty, but navigation to the
                // results still happens.
                var searchLocationCode = await PrepareSelectedLocation(Location);

                var jobsCriteria = new JobSearchCriteria()
                {
                    LocationCode = searchLocationCode,
                    Radius = SearchRadius,
                    OccupationCode = SelectedOccupation ?? string.Empty
                };

                // The criteria are passed to the "InternshipList" view as a JSON string in the
                // link's Data.
                _navigateToScreen.StartView(new LinkItem("Internship search results", "InternshipList")
                {
                    Data = JsonConvert.SerializeObject(jobsCriteria)
                });
            }
            else
            {
                _messageService.DisplayAlertMessageDialog(string.Empty, "Please enter a location");
            }
        }
    }
}
