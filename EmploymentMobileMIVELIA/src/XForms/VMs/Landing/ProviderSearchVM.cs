/*
 * Backs a provider search form. Init loads the provider type codes and resets the location.
 * GetLocationSuggestions supplies autocomplete lists and records the kind of match they came from,
 * and ProviderSearch_Touch turns the chosen type and location into criteria and opens the results
 * screen. The match kind kept in _lastSearchFieldType is shared state: PrepareSelectedLocation
 * uses it to resolve the chosen text back into a location code, so suggestions should be fetched
 * for the current text before a search. Suggestion lists are cached per normalised input under one
 * key, trimmed by age, and cleared when the screen disappears.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.LocationSearch;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Services.Interface;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.Provider;
using Newtonsoft.Json;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Landing
{
    public class ProviderSearchVM : BaseViewModel, IClearable
    {
        #region Properties & Fields
        private IFavouriteService _favoriteService => Base.Portable.IoC.ServiceFactory.Resolve<IFavouriteService>();
        /// <summary>
        /// Updated only when GetLocationSuggestions returns recent locations, a cache hit or a
        /// non-empty fresh match. Single-character input and no-match lookups leave the previous
        /// value in place.
        /// </summary>
        private LocationSearchFieldType _lastSearchFieldType;
        private string _locationErrorMessage;
        private ObservableCollection<AdwCode> _providerTypes;
        private AdwCode _selectedProvider;
        private bool _harvestProviderSelected;
        /// <summary>
        /// When the cached suggestion list grows past _maxCacheSize (50), the _cullCacheSize (15)
        /// oldest entries are dropped.
        /// </summary>
        private readonly int _cullCacheSize = 15;
        private readonly int _maxCacheSize = 50;
        public ICommand ProviderInfoCommand => new Command(ProviderInfo_Touch);
        public ICommand ProviderSearchCommand => new Command(async () => await ProviderSearch_Touch());
        public bool IsProviderSearchEnabled => HarvestProviderSelected || !string.IsNullOrEmpty(Location);
        /// <summary>
        /// Because it starts non-empty, IsProviderSearchEnabled is true before Init, which replaces
        /// the value with an empty string.
        /// </summary>
        private string _location = " ";//empty space required for placeholder text no not remove 
        public string Location
        {
            get => _location;
            set
            {
                if (SetProperty(ref _location, value))
                {
                    OnPropertyChanged(nameof(IsProviderSearchEnabled));
                }
            }
        }
        public string LocationErrorMessage
        {
            get => _locationErrorMessage;
            set => SetProperty(ref _locationErrorMessage, value);
        }

        public ObservableCollection<AdwCode> ProviderTypes
        {
            get => _providerTypes;
            set => SetProperty(ref _providerTypes, value);
        }


        public AdwCode SelectedProvider
        {
            get => _selectedProvider;
            set
            {
                if (SetProperty(ref _selectedProvider, value))
                {
                    // Choosing the harvest code makes the location optional:
                    // IsProviderSearchEnabled turns true and ProviderSearch_Touch skips location
                    // resolution.
                    HarvestProviderSelected = SelectedProvider?.Code == AdwCodeValue.HarvestLabourServices;
                }
            }
        }

        public bool HarvestProviderSelected
        {
            get => _harvestProviderSelected;
            set
            {
                if (SetProperty(ref _harvestProviderSelected, value))
                {
                    OnPropertyChanged(nameof(IsProviderSearchEnabled));
                }
            }
        }

        public override async Task Init()
        {
            // If the service result cannot be enumerated, ToList throws here before the check
            // below is reached.
            var codes = (await _adwService.GetAdwCodes("SFC", true, true)).ToList();

            if (codes != null)
            {
                // The entry with an empty Code is the default selection and puts an empty
                // ProviderType into the search criteria, so no type filter applies.
                codes.Insert(0, new AdwCode { Code = string.Empty, Description = "All provider types" });
                ProviderTypes = new ObservableCollection<AdwCode>(codes);
                SelectedProvider = ProviderTypes.FirstOrDefault();
                // Clearing the location raises IsProviderSearchEnabled, which stays false until
                // text is entered or the harvest type is chosen.
                Location = string.Empty;

            }
        }

        public async Task ProviderSearch_Touch()
        {
            var valid = true;
            // Without the harvest type, an empty location stops the search with an error dialog
            // before any criteria are built.
            if (!HarvestProviderSelected && string.IsNullOrEmpty(Location))
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please enter a location", false);
                return;
            }
            // The radius is fixed at 50 and results are sorted by name ascending; the location
            // fields are filled below only for non-harvest searches.
            var searchCriteria = new ProviderSearchCriteria
            {
                ProviderType = SelectedProvider?.Code ?? string.Empty,
                Radius = 50,
                SortBy = ProviderSearchOrder.NameAscending
            };
            if (!HarvestProviderSelected)
            {
                var selectedLocation = await PrepareSelectedLocation(Location);
                if (selectedLocation?.Code != null)
                {
                    searchCriteria.LocationCode = selectedLocation.Code;

                    //if location has been specified by GPS (retrieved from cache)
                    if (selectedLocation.Code.Contains(","))
                    {
                        var latLonSplit = selectedLocation.Code.Split(",");

                        // A code such as "-33.87, 151.21" gives Latitude -33.87 and Longitude
                        // 151.21, parsed with invariant culture so a dot is the decimal separator
                        // on every device. Any other part count keeps LocationCode but sets no
                        // coordinates.
                        if (latLonSplit.Length == 2)
                        {
                            searchCriteria.Latitude = Convert.ToDouble(latLonSplit[0].Trim(), CultureInfo.InvariantCulture);
                            searchCriteria.Longitude = Convert.ToDouble(latLonSplit[1].Trim(), CultureInfo.InvariantCulture);
                        }
                    }
                }
                else
                {
                    // Text that resolves to no code blocks navigation and shows a popup instead of
                    // the error dialog.
                    valid = false;
                    _messageService.DisplayPopupMessage("We couldn't search for that location. Please try another nearby location");
                }
            }

            if (valid)
            {
                // The tracking event is sent only after navigation and only for valid criteria.
                _navigateToScreen.OpenScreen(searchCriteria);

                _trackService.TrackEvent("perform_provider_search", new Dictionary<string, string>
                {
                    {"ProviderType", searchCriteria.ProviderType}
                });
            }
        }       

        #endregion

        #region IClearable Implementation

        public void ClearCache()
        {
            Log.Verbose("JobSearchVM.ClearCache: Clearing stored data.");

            // Removes every entry of the Search classification, including the suggestion cache
            // held under "PreviousSearchResults_ExcludeRegions".
            _cacheProvider.ClearCache(CacheClassification.Search, CacheEvictionReason.UserTriggered);
        }
        #endregion

        #region Location search
        public async Task<List<string>> GetLocationSuggestions(string locationEntered = "")
        {
            await LocationHelper.GetRegionsList();
            
            // The trimmed, lowercased and filtered text is both the match input and the cache key,
            // so entries that differ only in case or surrounding spaces share one cached result.
            locationEntered = (locationEntered?.Trim().ToLower()) ?? string.Empty;
            locationEntered = Utilities.RemoveNonAlphanumeric(locationEntered);

            if (string.IsNullOrEmpty(locationEntered))
            {
                _lastSearchFieldType = LocationSearchFieldType.RecentLocations;
                return await GetRecentLocations();
            }
            
            // A single character triggers no lookup and returns only the My Location option.
            if (locationEntered.Length <= 1)
            {
                return LocationHelper.AddMyLocation();
            }

            //If there being already stored try to retrieve from the local cache      
            var cachedResults = _cacheProvider.Get<List<CachedSearchResult>>("PreviousSearchResults_ExcludeRegions",
                CacheClassification.Search);
            // The cache is searched by exact key; the first entry with a matching key wins.
            if (cachedResults != null && cachedResults.Any(a => a.SearchKey.Equals(locationEntered)))
            {
                // A cache hit restores the stored match type into _lastSearchFieldType and returns
                // the stored list directly.
                var cachedResult = cachedResults.First(a => a.SearchKey.Equals(locationEntered));
                _lastSearchFieldType = cachedResult.LocationSearchFieldType;
                return cachedResult.Results;
            }

            var searchResults = await LocationHelper.GetMatchedLocations(locationEntered, excludeRegions: true);

            // A lookup with no match returns only My Location and caches nothing.
            if (searchResults.LocationSearchFieldType == LocationSearchFieldType.None)
            {
                return LocationHelper.AddMyLocation();
            }

            return CacheAndReturnSearchResults(locationEntered, searchResults);
        }

        private void ProviderInfo_Touch()
        {
            _trackService.TrackEvent("provider_info", null);
            _navigateToScreen.StartView(new LinkItem("Provider Information", "WebView")
            {
                Data = "providerinfo.html"
            });
        }
      
        private List<string> CacheAndReturnSearchResults(string key, MatchedLocationResult searchResults)
        {
            // Only the descriptions are kept. A null result or null list yields an empty list,
            // which is returned without being cached.
            var results = searchResults?.Results?.Select(code => code.Description).ToList()
                          ?? new List<string>();

            if (results.Any())
            {
                // Postcode matches are returned without the My Location entry; every other kind
                // gets it first.
                if (searchResults.LocationSearchFieldType != LocationSearchFieldType.PostCode)
                {
                    //Always add "My Location" as the first option
                    results = LocationHelper.AddMyLocation(results);
                }                

                _lastSearchFieldType = searchResults.LocationSearchFieldType;

                var cachedResults = _cacheProvider.Get<List<CachedSearchResult>>("PreviousSearchResults_ExcludeRegions",
                                   CacheClassification.Search) ?? new List<CachedSearchResult>();
                cachedResults.Add(new CachedSearchResult
                {
                    LocationSearchFieldType = searchResults.LocationSearchFieldType,
                    SearchKey = key,
                    Results = results,
                    CachedAt = DateTimeHelper.CurrentDateTime
                });

                // With 51 entries, the list is sorted oldest first by CachedAt and the first 15
                // are skipped, leaving 36.
                if (cachedResults.Count > _maxCacheSize)
                {
                    Log.Verbose($"JobSearchVM.CacheAndReturnSearchResults: Max cache size {_maxCacheSize} exceeded, " +
                                $"removing {_cullCacheSize} items from cache");

                    cachedResults = cachedResults.OrderBy(a => a.CachedAt).Skip(_cullCacheSize).ToList();
                }

                // The whole list is written back with a OneDay lifetime every time a new entry is
                // added.
                _cacheProvider.Set("PreviousSearchResults_ExcludeRegions",
                    cachedResults,
                    _cacheProvider.OneDay,
                    CacheClassification.Search);
            }
            return results;
        }

        /// <summary>
        /// Resolves the chosen text back into an AdwCode. MyCurrentLocation gives a "GPS" code and
        /// is not saved. Other text is looked up according to _lastSearchFieldType, and kinds not
        /// listed in the switch, such as PostCode, return null. All matches need exact,
        /// case-sensitive equality with a description.
        /// </summary>
        public async Task<AdwCode> PrepareSelectedLocation(string location)
        {
            AdwCode selectedLocation = null;
            if (!string.IsNullOrEmpty(location))
            {
                if (location.Equals(SystemPortable.Constants.MyCurrentLocation))
                {
                    selectedLocation = new AdwCode("GPS", SystemPortable.Constants.MyCurrentLocation);
                }
                else
                {
                    switch (_lastSearchFieldType)
                    {
                        case LocationSearchFieldType.RecentLocations:
                            var recentLocations = await GetRecentLocationsAsAdwCodes();
                            selectedLocation = recentLocations.FirstOrDefault(a => a.Description.Equals(location));
                            break;
                        case LocationSearchFieldType.Location:
                        case LocationSearchFieldType.Both:
                        case LocationSearchFieldType.Suburb:
                        case LocationSearchFieldType.Region:                                               
                            // Unlike the suggestion lookup, this call does not pass
                            // excludeRegions.
                            var matchedLocationResult = await LocationHelper.GetMatchedLocations(location);

                            if (matchedLocationResult.LocationSearchFieldType != LocationSearchFieldType.None)
                            {
                                selectedLocation =
                                    matchedLocationResult.Results.FirstOrDefault(
                                        a => a.Description.Equals(location));
                            }
                            break;
                        default:
                            break;
                    }

                    if (selectedLocation != null)
                    {
                        // Saved "FL" favourites are what GetRecentLocationsAsAdwCodes later reads
                        // back as recent locations.
                        await _favoriteService.AddFavourite("FL", selectedLocation.Code, string.Empty, selectedLocation);
                    }
                }
            }

            return selectedLocation;
        }

        //When the search screen disappears, clear the location cache
        public override async Task OnDisappearing()
        {
            // The base handling runs first, then the search cache is cleared.
            await base.OnDisappearing();
            ClearCache();
        }

        #endregion

        public void OnClearLocation()
        {
            // The Location setter raises IsProviderSearchEnabled, so clearing can disable the
            // search button.
            Location = string.Empty;

            _trackService.TrackEvent("Clear location", new Dictionary<string, string> { { "screen", "ProviderSearch" } });

        }

        private async Task<List<string>> GetRecentLocations(int limitResults = 10)
        {
            // My Location is added before the limit is applied, so it takes one of the 10 slots. A
            // limitResults of 0 or less returns every entry.
            var results = LocationHelper.AddMyLocation((await GetRecentLocationsAsAdwCodes()).Select(a => a.Description).ToList());

            if (limitResults > 0)
            {
                results = results.Take(limitResults).ToList();
            }
            return results;
        }

        private async Task<List<AdwCode>> GetRecentLocationsAsAdwCodes()
        {
            // The Data of each "FL" favourite is deserialised from JSON as an AdwCode.
            return (await _favoriteService.ListFavourites("FL", string.Empty))
                .Select(item => JsonConvert.DeserializeObject<AdwCode>(item.Data)).ToList();
        }

        /// <summary>
        /// Does the same tracking and navigation as ProviderInfo_Touch and ignores its event
        /// arguments.
        /// </summary>
        private void btnProviderInfo_Click(object sender, EventArgs e)
        {
            _trackService.TrackEvent("provider_info", null);
            _navigateToScreen.StartView(new LinkItem("Provider Information", "WebView")
            {
                Data = "providerinfo.html"
            });
        }
    }
}
