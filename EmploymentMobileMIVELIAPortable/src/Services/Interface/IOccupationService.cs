/*
 * Declares async occupation lookups: suggestions for a keyword, the occupations under an industry
 * code, and the list of industries.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Occupations;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IOccupationService
    {
        Task<List<OccupationSearchResult>> GetOccupationSuggestions(string keyword);
        Task<List<OccupationSearchResult>> GetOccupationsFromIndustryCode(string industryCode);
        Task<IndustrySelectionList> GetIndustries();
    }
}
