/*
 * Turns free-text location input into region and suburb entries as AdwCode items, and turns a
 * stored location code into coordinates or a plain code. GetMatchedLocations sorts input into a
 * state-description, postcode, single state code or general keyword search. Regions come from a
 * one-day cache that GetRegions fills, and suburbs come from the address service. Regions carry
 * CodeType "R". Suburbs carry CodeType "S" with a "lat,lon" code, which ProcessLocationCode later
 * parses back. Services are resolved from ServiceFactory on every access, and no other state is
 * kept besides the stop-word list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.LocationSearch;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public static class LocationHelper
    {
        /// <summary>
        /// Compared by exact, case-sensitive equality in RemoveStopWords, so "And" is kept while
        /// "and" is dropped.
        /// </summary>
        private static string[] StopWords = new[] { "and", "or", "all" };

        private static IAddressService _addressService
        {
            get
            {
                return ServiceFactory.Resolve<IAddressService>();
            }
        }

        private static ICacheProvider _cacheProvider
        {
            get
            {
                return ServiceFactory.Resolve<ICacheProvider>();
            }
        }

        private static ILocationService _locationService
        {
            get
            {
                return ServiceFactory.Resolve<ILocationService>();
            }
        }

        private static IMessageService _messageService
        {
            get
            {
                return ServiceFactory.Resolve<IMessageService>();
            }
        }

        /// <summary>
        /// Changes the passed list in place. Null or empty input comes back empty with no marker,
        /// because the marker is inserted only into a non-empty list whose first entry is not
        /// already the marker.
        /// </summary>
        public static List<string> AddMyLocation(List<string> suggestions = null)
        {
            if (suggestions == null)
                suggestions = new List<string>();

            if (suggestions.Count > 0 && !suggestions.ElementAtOrDefault(0).Equals(Constants.MyCurrentLocation))
                suggestions.Insert(0, Constants.MyCurrentLocation);

            return suggestions;
        }

        /// <summary>
        /// Strips " (ALL)" and looks up a state whose code equals the rest. For example "XY (ALL)",
        /// where XY is a state code, becomes "XY - &lt;state name&gt; (ALL)". Text with no matching
        /// code is returned unchanged.
        /// </summary>
        public static string ReplaceStateALLWithFullName(string region)
        {
            var stateCode = region.Replace(" (ALL)", string.Empty);
            var state = Constants.AustralianStates.FirstOrDefault(code => code.StateCode == stateCode);

            if (!string.IsNullOrEmpty(state.StateCode))
            {
                region = $"{state.StateCode} - {state.StateName} (ALL)";
            }

            return region;
        }

        /// <summary>
        /// Searches for each state's lowercase name with a case-sensitive Contains, so the location
        /// must already be lowercase to match. Only the first state found is replaced (every
        /// occurrence of its name). A null code removes the name.
        /// </summary>
        public static string ReplaceStateFullNameWithCode(string location)
        {
            foreach (var state in Constants.AustralianStates)
            {
                if (location.Contains(state.StateName.ToLower()))
                {
                    location = location.Replace(state.StateName.ToLower(), state.StateCode?.ToLower() ?? string.Empty);
                    break;
                }
            }

            return location;
        }

        /// <summary>
        /// Any single keyword that parses as an int counts; the four-character postcode length is
        /// enforced later in GetMatchedSuburbsByPostcode.
        /// </summary>
        public static bool IsPostcodeOnly(string[] keywords)
        {
            if (keywords.Length == 1)
            {
                return int.TryParse(keywords[0], out _);
            }

            return false;
        }

        /// <summary>
        /// True only for one keyword equal to a state code, ignoring case; states with a null code
        /// never match.
        /// </summary>
        public static bool IsStateOnly(string[] keywords)
        {
            //we dont want to remove stopwords here, as its possible one of the state abbreviations is a stopword
            if (keywords.Length == 1)
            {
                var keyWord = keywords[0].ToLowerInvariant();
                return Constants.AustralianStates.Any(state => (state.StateCode?.ToLowerInvariant() == keyWord));
            }

            return false;
        }

        public static bool IsStateAny(string location)
        {
            //we dont want to remove stopwords here, as its possible one of the state abbreviations is a stopword
            var locationLowered = location.ToLowerInvariant();
            // Containment is checked both ways, so text that is a fragment of a code also matches.
            // An empty location matches as soon as any state has a code, since every string
            // contains "".
            return Constants.AustralianStates.Any(state => (state.StateCode != null && (locationLowered.Contains(state.StateCode.ToLowerInvariant()) || state.StateCode.ToLowerInvariant().Contains(locationLowered))));
        }

        public static string[] RemoveStopWords(string[] keywords)
        {
            return keywords.Where(keyword => !StopWords.Any(s => s == keyword)).ToArray();
        }

        /// <summary>
        /// Each keyword must be the start of some word in the cleaned text, ignoring case. For
        /// example "North Harbour" matches ["nor", "harb"] but not ["west"], and an empty keyword
        /// array matches everything.
        /// </summary>
        public static bool ContainsAllKeywords(string stringToMatch, string[] keywords)
        {
            stringToMatch = Utilities.RemoveNonAlphanumeric(stringToMatch); //Remove non-alphanumeric i.e. hyphens

            var keywordsToMatch = SplitStringToKeywords(stringToMatch);
            return keywords.All(keyword => keywordsToMatch.Any(keywordToMatch => keywordToMatch.StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase)));
        }

        public static string[] SplitStringToKeywords(string location)
        {
            // Splits on single spaces only, so double spaces leave empty entries; those survive
            // stop-word removal.
            return RemoveStopWords(location.Split(' '));
        }

        public static AdwCode ConvertRegionToAdwCode(RegionCode region)
        {
            return new AdwCode(region.Code, region.Description) { CodeType = "R" };
        }

        /// <summary>
        /// A word of two or more characters becomes an upper first letter plus a lowercase rest,
        /// and a one-character word is upper-cased. For example "NORTH SYDNEY" becomes "North
        /// Sydney". Null gives null.
        /// </summary>
        public static string ToTitleCase(string str)
        {
            if (str == null)
            {
                return null;
            }

            var words = str.Split(' ');
            words = words.Select(w =>
                                    w.Length > 1
                                        ? char.ToUpperInvariant(w[0]).ToString() + w.Substring(1).ToLowerInvariant()
                                        : w.ToUpperInvariant()
                                ).ToArray();
            str = String.Join(" ", words);
            return str;
        }

        public static async Task<List<Address>> GetMatchedAddresses(string textEntered)
        {
            // Asks for at most 20 addresses; a null service result becomes an empty list.
            return await _addressService.GetAddresses(textEntered, 20) ?? new List<Address>();
        }

        public static async Task<MatchedLocationResult> GetMatchedLocations(string textEntered, bool excludeRegions = false)
        {
            // None survives only when every word is a stop word (e.g. "and"), since that leaves no
            // keywords; Results is then never assigned here.
            MatchedLocationResult searchResults = new MatchedLocationResult { LocationSearchFieldType = LocationSearchFieldType.None };

            // Regions are loaded up front even for postcode searches, which do not use them.
            var regions = await GetRegionsList();

            //When someone clicks on the Regions/Suburb lookup field and caches an AdwCode e.g. S in the General Preferences they can alter the AdwCode text and go back into the lookup field.
            //Due to this text search (i.e. SplitStringToKeywords) which looks for all descriptions matching all words entered will return zero results because the description won't match the AdwCode description.
            //To resolve this we should lookup the state from the description and display all regions for that state.
            if (textEntered != null && textEntered.Contains(" - ") && IsStateAny(textEntered))
            {
                searchResults.LocationSearchFieldType = LocationSearchFieldType.State;
                searchResults.Results = GetMatchedRegionsByState(regions, textEntered);
            }
            else
            {
                var keywords = SplitStringToKeywords(textEntered);
                if (keywords.Length != 0)
                {
                    // The postcode branch ignores excludeRegions, since it returns suburbs only.
                    if (IsPostcodeOnly(keywords))
                    {
                        searchResults.LocationSearchFieldType = LocationSearchFieldType.PostCode;
                        searchResults.Results = await GetMatchedSuburbsByPostcode(keywords[0]);
                    }
                    else if (IsStateOnly(keywords) && !excludeRegions)
                    {
                        searchResults.LocationSearchFieldType = LocationSearchFieldType.State;
                        searchResults.Results = GetMatchedRegionsByState(regions, keywords[0]);
                    }
                    else
                    {
                        searchResults.LocationSearchFieldType = LocationSearchFieldType.Both;

                        var matchedRegions = excludeRegions ? new List<AdwCode>() : GetMatchedRegionsByKeywords(regions, keywords);
                        
                        var matchedSuburbs = await GetMatchedSuburbsByKeyword(keywords);

                        // Regions are listed before suburbs.
                        searchResults.Results = matchedRegions.Concat(matchedSuburbs).ToList();

                        //validation error message
                        if (!searchResults.Results.Any() && textEntered.Length >= 4)
                        {
                            searchResults.LocationSearchFieldType = LocationSearchFieldType.ValidationError;

                            searchResults.Results.Add(new AdwCode
                            {
                                Code = "VALERR",
                                Description = "No match found.\r\nEnter suburb, postcode, city, region, state."
                            });
                        }
                    }
                }
            }

            return searchResults;
        }

        public static async Task<List<AdwCode>> GetRegionsList()
        {
            // An empty cached list counts as missing, so a failed region fetch is retried on the
            // next call even though its empty result was stored.
            var result = _cacheProvider.Get<List<AdwCode>>("RegionList", CacheClassification.Manifest);

            if (result == null || !result.Any())
            {
                result = await GetRegions();

                _cacheProvider.Set("RegionList", result, _cacheProvider.OneDay, CacheClassification.Manifest);
            }

            return result;
        }

        public static async Task<List<AdwCode>> GetMatchedSuburbsByPostcode(string postcode)
        {
            var suburbs = new List<AdwCode>();

            // Only a four-character postcode is searched; anything else returns an empty list
            // without calling the service.
            if (postcode != null && postcode.Length == 4)
            {
                suburbs = await GetMatchedSuburbsByKeyword(new[] { postcode });
            }

            return suburbs;
        }

        public static async Task<List<AdwCode>> GetMatchedSuburbsByKeyword(string[] keywords)
        {
            var searchString = string.Join(" ", keywords);
            // Keywords are rejoined with spaces and at most 20 suburbs are requested.
            var suburbs = await _addressService.GetSuburbs(searchString, 20);

            if (suburbs != null && suburbs.Any())
            {
                // A keyword equal to a lowercase state code restricts results to suburbs in that
                // state. The keyword is compared as given, so an upper-case code does not filter.
                var state = keywords?.FirstOrDefault(keyword => Constants.AustralianStates.Any(s => s.StateCode?.ToLower() == keyword));
                if (state != null)
                {
                    suburbs = suburbs.Where(address => address.State.ToLower() == state).ToList();
                }

                return suburbs.Select(item => ConvertAddressToAdwCode(item)).ToList();
            }

            return new List<AdwCode>();
        }

        public static AdwCode ConvertAddressToAdwCode(Address address)
        {
            // The invariant culture keeps '.' as the decimal separator, matching the invariant
            // parse in ProcessLocationCode. For example -33.5 and 151.2 give "-33.5,151.2".
            string latLon = FormattableString.Invariant($"{address.Latitude},{address.Longitude}");
            string title = $"{(ToTitleCase(address.Suburb))} {address.State} {address.Postcode}";
            return new AdwCode(latLon, title) { CodeType = "S" };
        }

        public static List<AdwCode> GetMatchedRegionsByState(List<AdwCode> regions, string state)
        {
            var searchResults = new List<AdwCode>();

            if (!string.IsNullOrEmpty(state))
            {
                state = state.ToLowerInvariant();
                // Matches both ways after lowercasing: a region is kept when its description lies
                // inside the state text or the state text lies inside its description. This lets a
                // full "code - name (ALL)" string pick up its own state-wide entry.
                searchResults = regions.Where(region => state.Contains(region.Description.ToLowerInvariant()) || region.Description.ToLowerInvariant().Contains(state)).ToList();
            }

            return searchResults;
        }

        public static List<AdwCode> GetMatchedRegionsByKeywords(List<AdwCode> regions, string[] keywords)
        {
            return regions.Where(region => ContainsAllKeywords(region.Description, keywords)).ToList();
        }

        public static async Task<List<AdwCode>> GetRegions()
        {
            var regionList = new List<AdwCode>();
            var regions = await _addressService.GetRegions();
            if (regions != null && regions.Any())
            {
                regionList = regions.Select(item => ConvertRegionToAdwCode(item)).ToList();

                // Single-character codes mark state-wide regions, and their descriptions are
                // rewritten before the list is cached.
                foreach (var region in regionList)
                {
                    if (region.Code.Length == 1)
                    {
                        region.Description = ReplaceStateALLWithFullName(region.Description);
                    }
                }
            }

            return regionList;
        }

        public static async Task<bool> ProcessLocationCode(ILocation jsc)
        {
            // Acts only when a "/" appears after the first character. A null location, a missing
            // code or no such "/" leaves the object untouched and returns true.
            if (jsc?.LocationCode?.IndexOf("/", StringComparison.Ordinal) > 0)
            {
                var locationCode = jsc.LocationCode.Substring(0, jsc.LocationCode.IndexOf("/", StringComparison.Ordinal));

                //Handle gps current location
                if (locationCode.Equals("GPS"))
                {
                    _messageService.DisplayPopupMessage("Getting current location...");
                    var currentLocation = await _locationService.GetCurrentLocation();
                    if (currentLocation != null)
                    {
                        jsc.LocationCode = string.Empty;
                        jsc.Latitude = currentLocation.Latitude;
                        jsc.Longitude = currentLocation.Longitude;
                        // A radius that AlmostEquals zero is given a default of 10 when
                        // coordinates replace the code; any other radius is kept.
                        if (jsc.Radius.AlmostEquals(0.0f))
                        {
                            jsc.Radius = (float)10.0;
                        }
                    }
                    else
                    {
                        _messageService.DisplayPopupMessage("Unable to locate your current location");
                        return false;
                    }
                }
                else if (locationCode.IndexOf(",", StringComparison.Ordinal) > 0)
                {
                    jsc.LocationCode = string.Empty;
                    var codeParts = locationCode.Split(',');
                    if (double.TryParse(codeParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat))
                    {
                        jsc.Latitude = lat;
                    }

                    if (double.TryParse(codeParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                    {
                        jsc.Longitude = lon;
                    }

                    if (jsc.Radius.AlmostEquals(0.0f))
                    {
                        jsc.Radius = (float)10.0;
                    }
                }
                else
                {
                    // Any other code keeps only the text before "/" and sets radius to zero.
                    jsc.LocationCode = locationCode;
                    jsc.Radius = (float)0.0;
                }
            }

            return true;
        }
    }
}
