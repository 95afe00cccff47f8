using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Addresses;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Address and suburb lookups filter by suburb or postcode text. maxResults defaults to 20 when
    /// callers omit it. Regions can be listed in full or resolved from a location code. Locations
    /// are the offices.
    /// </summary>
    public interface IAddressService
    {
        /// <summary>
        /// Retrieve customer's addresses given the filter.
        /// </summary>
        /// <param name="filter">suburb or postcode</param>
        /// <param name="maxResults">max number of results returned</param>
        /// <returns>retrieved customer's addresses</returns>
        Task<List<Address>> GetAddresses(string filter, int maxResults = 20);

        /// <summary>
        /// Retrieve customer's suburbs given the filter.
        /// </summary>
        /// <param name="filter">suburb or postcode</param>
        /// <param name="maxResults">max number of results returned</param>
        /// <returns>retrieved customer's suburbs</returns>
        Task<List<Address>> GetSuburbs(string filter, int maxResults = 20);

        /// <summary>
        /// Retrieve all available regions.
        /// </summary>
        /// <returns>list of retrieved regions.</returns>
        Task<List<RegionCode>> GetRegions();

        /// <summary>
        /// Retrieve the region given the location code.
        /// </summary>
        /// <param name="locationCode">location code</param>
        /// <returns>retrieved region</returns>
        Task<RegionCode> GetRegion(string locationCode);

        /// <summary>
        /// Retrieves all location (also called "office").
        /// </summary>
        /// <returns>retrieved locations</returns>
        Task<List<Location>> GetLocations();
    }
}
