/*
 * Fetches address, suburb, location and region data from the web service through the inherited Get
 * helper. Locations and regions are passed to GetFromCacheOrWebService with a fixed key, the
 * AddressService cache classification and a twelve-hour duration. ClearCache clears that same
 * classification. GetRegion builds on GetRegions, so it searches the same list under the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;

namespace Employment.Mobile.Base.Portable
{
    public class AddressService : BaseService, IAddressService
    {
        /// <summary>
        /// The filter is escaped before it is put in the query string, so characters such as &amp; or
        /// spaces reach the server as they are.
        /// </summary>
        public async Task<List<Address>> GetAddresses(string filter, int maxResults = 20)
        {
               return await Get<List<Address>>($"Address?filter={Uri.EscapeDataString(filter ?? string.Empty)}&maxResults={maxResults}");
        }

        public async Task<List<Address>> GetSuburbs(string filter, int maxResults = 20)
        {
               // Sends the same query as GetAddresses with suburb=true added. A null filter is
               // sent as an empty filter.
               return await Get<List<Address>>($"Address?filter={Uri.EscapeDataString(filter ?? string.Empty)}&maxResults={maxResults}&suburb=true");
        }

        public async Task<List<Models.Addresses.Location>> GetLocations()
        {
            return await GetFromCacheOrWebService("Address_Locations", CacheClassification.AddressService, _cacheProvider.TwelveHours, async () =>
               {
                   return await Get<List<Models.Addresses.Location>>($"Address/locations");
               });
        }

        public async Task<List<RegionCode>> GetRegions()
        {
            return await GetFromCacheOrWebService("Address_Regions", CacheClassification.AddressService, _cacheProvider.TwelveHours, async () =>
            {
                return await Get<List<RegionCode>>($"Address?regions=true");
            });
        }

        public async Task<RegionCode> GetRegion(string locationCode)
        {
            // A null or empty code skips the region fetch and yields null. Otherwise Code must
            // match exactly and case-sensitively, and null comes back when no region has that
            // code.
            var regions = string.IsNullOrEmpty(locationCode) ? null : await GetRegions();

            return regions?.FirstOrDefault(a => a.Code.Equals(locationCode));
        }

        public void ClearCache()
        {
            _cacheProvider.ClearCache(CacheClassification.AddressService);
        }
    }
}
