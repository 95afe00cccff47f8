/*
 * Queries the occupations web service through the base service's Get helper for keyword
 * suggestions, occupations under an industry code, and the industry list, which goes through a
 * cache helper under the key "Industries".
 */
using Employment.Mobile.MIVELIA.Portable.Models.Occupations;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class OccupationService : BaseService, IOccupationService
    {
        /// <summary>
        ///     Get Occupation Suggestions
        /// </summary>
        public async Task<List<OccupationSearchResult>> GetOccupationSuggestions(string keyword)
        {
            // The keyword is escaped before it goes into the URL.
            return await Get<List<OccupationSearchResult>>($"occupations/occupations?keyWord={Uri.EscapeDataString(keyword ?? string.Empty)}");
        }

        /// <summary>
        ///     Get Occupations from IndustryCode
        /// </summary>
        public async Task<List<OccupationSearchResult>> GetOccupationsFromIndustryCode(string industryCode)
        {
            // Unlike the keyword search, the industry code is placed into the query string as
            // given.
            return await Get<List<OccupationSearchResult>>($"occupations/occupations?industryCode={industryCode}");
        }

        /// <summary>
        ///     Get List of Industries
        /// </summary>
        public async Task<IndustrySelectionList> GetIndustries()
        {
            // The web request is passed as a delegate for the base cache helper to call when it
            // loads the value, rather than being awaited here.
            return await GetFromCacheOrWebService("Industries", Base.Portable.Models.CacheClassification.ClientAnonymousFunction,
                null, async () => await Get<IndustrySelectionList>("occupations/industryList"));
        }
    }
}
