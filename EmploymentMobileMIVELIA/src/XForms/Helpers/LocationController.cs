/*
 * Turns typed location text into a location code or a list of suggestion labels. Input is trimmed,
 * lowercased and passed through Utilities.RemoveNonAlphanumeric, then matched against the address
 * service's locations, first on DisplayLabel and then on Area. Successful suggestion searches are
 * kept in one user-data cache entry as a list of keyed result sets, which empty or unmatched
 * queries read back. Services are resolved from ServiceFactory on each property access.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Serilog;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Addresses;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.LocationSearch;
using Employment.Mobile.MIVELIA.Portable.Helpers;
namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
	public class LocationController
	{

		private IAddressService _addressService { get { return ServiceFactory.Resolve<IAddressService>(); } }
		private IFavouriteService _favoriteService { get { return ServiceFactory.Resolve<IFavouriteService>(); } }
		private Employment.Mobile.Base.Portable.Services.Interface.ICacheProvider _cacheProvider { get { return ServiceFactory.Resolve<Employment.Mobile.Base.Portable.Services.Interface.ICacheProvider>(); } }

		private readonly int _cullCacheSize = 15; // when cache hit max, the number of objects removed (oldest removed first)
		private readonly int _maxCacheSize = 50;

		/// <summary>
		/// Picks the location whose normalized DisplayLabel equals the text, else the first whose
		/// normalized Area contains it, and records it as an "FL" favourite. Returns null when
		/// nothing matches, but an empty string when the input normalizes to empty.
		/// </summary>
		public async Task<string> PrepareSelectedLocation(string location)
		{
			var enteredLocation = location?.Trim().ToLowerInvariant() ?? string.Empty;
			enteredLocation = Utilities.RemoveNonAlphanumeric(enteredLocation);
			if (!string.IsNullOrEmpty(enteredLocation))
			{
				var allLocations = await _addressService.GetLocations();
				var selectedLocation = allLocations?.FirstOrDefault(a => Utilities.RemoveNonAlphanumeric(a.DisplayLabel).ToLowerInvariant().Equals(enteredLocation));
				if (selectedLocation == null)
					selectedLocation = allLocations?.FirstOrDefault(a => Utilities.RemoveNonAlphanumeric(a.Area).ToLowerInvariant().Contains(enteredLocation));
				if (selectedLocation != null)
					await _favoriteService.AddFavourite("FL", selectedLocation.LocationCode, string.Empty, selectedLocation);
				return selectedLocation?.LocationCode;
			}
			return string.Empty;
		}

		/// <summary>
		/// Empty input returns what is cached under the empty key, or null. When neither label nor
		/// Area matches, results cached for the same key are returned and nothing is cached.
		/// </summary>
		public async Task<List<string>> GetLocationSuggestions(string location = "")
		{
			var enteredLocation = location?.Trim().ToLowerInvariant() ?? string.Empty;
			enteredLocation = Utilities.RemoveNonAlphanumeric(enteredLocation);
			if (string.IsNullOrEmpty(enteredLocation))
				return GetRecentLocationsv2(enteredLocation)?.Select(a => a.DisplayLabel).ToList();

			List<Location> searchResults = null;
			// Measured on the untrimmed input; at 2 or less, searchResults stays null and the
			// method returns null without caching.
			if (location.Length > 2)
			{
				var allLocations = await _addressService.GetLocations();
				searchResults = allLocations?.Where(a => Utilities.RemoveNonAlphanumeric(a.DisplayLabel).ToLowerInvariant().Contains(enteredLocation)).ToList();
				if (searchResults == null || !searchResults.Any())
					searchResults = allLocations?.Where(a => Utilities.RemoveNonAlphanumeric(a.Area).ToLowerInvariant().Contains(enteredLocation)).ToList();

				if (searchResults == null || !searchResults.Any())
				{
					return GetRecentLocationsv2(enteredLocation)?.Select(a => a.DisplayLabel).ToList();
				}
			}
			return CacheAndReturnSearchResultsv2(enteredLocation, searchResults);
		}

		public async Task<List<string>> GetSuburbSuggestions(string location = "")
		{
			var enteredLocation = location?.Trim().ToLower() ?? string.Empty;
			enteredLocation = Utilities.RemoveNonAlphanumeric(enteredLocation);
			// Two characters or fewer skip the lookup, and a null at any level gives an empty
			// list, not null.
			var searchResults = enteredLocation.Length > 2 ? await LocationHelper.GetMatchedLocations(enteredLocation) : null;
			return searchResults?.Results?.Select(r => r.Description)?.ToList() ?? new List<string>();
		}

		/// <summary>
		/// retrieve previous search results from cache
		/// </summary>
		private List<Location> GetRecentLocationsv2(string locationEntered)
		{
			// Entries are appended without replacing, so a key can occur more than once; the one
			// nearest the front of the list is returned.
			var cachedResults = _cacheProvider.Get<List<CachedSearchResultv2>>("PreviousSearchResultsv2", Employment.Mobile.Base.Portable.Models.CacheClassification.UserData);
			if (cachedResults != null && cachedResults.Any(a => a.SearchKey.Equals(locationEntered)))
				return cachedResults.FirstOrDefault(a => a.SearchKey.Equals(locationEntered))?.Results;
			return null;
		}

		private List<string> CacheAndReturnSearchResultsv2(string key, List<Location> searchResults)
		{
			// Null or empty results are never cached; the method then returns null or an empty
			// list to match.
			if (searchResults != null && searchResults.Any())
			{
				var cachedResults = _cacheProvider.Get<List<CachedSearchResultv2>>("PreviousSearchResultsv2", Employment.Mobile.Base.Portable.Models.CacheClassification.UserData) ?? new List<CachedSearchResultv2>();
				cachedResults.Add(new CachedSearchResultv2 { SearchKey = key, Results = searchResults, CachedAt = DateTimeHelper.CurrentDateTime });
				if (cachedResults.Count > _maxCacheSize) // if over max cache size cull off the oldest 
				{
					Log.Verbose($"JobSearchVM.CacheAndReturnSearchResults: Max cache size {_maxCacheSize} exceeded, removing {_cullCacheSize} items from cache");
					// Example: adding the 51st entry exceeds 50, so entries are sorted oldest
					// first by CachedAt and 15 are dropped, leaving 36.
					cachedResults = cachedResults.OrderBy(a => a.CachedAt).Skip(_cullCacheSize).ToList();
				}

				_cacheProvider.Set("PreviousSearchResultsv2", cachedResults, absoluteExpiry: _cacheProvider.OneDay, cacheClassification: Employment.Mobile.Base.Portable.Models.CacheClassification.UserData);
			}
			return searchResults?.Select(a => a.DisplayLabel).ToList();
		}

	}
}
