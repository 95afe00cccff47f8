using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Infrastructure.Adw;
using Employment.Mobile.Infrastructure.Adw.CacheProvider;
using Serilog;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Reads codes from the local code store and caches the sorted lists.
    /// </summary>
    public class AdwService : IAdwService
    {
        readonly Infrastructure.Adw.CacheProvider.CodeProvider _codeProvider = new Infrastructure.Adw.CacheProvider.CodeProvider();

        public AdwService()
        {
            Log.Verbose(nameof(AdwService) + "." + nameof(CheckAndCreateSeedDb) + ": " + "Initilising CodeProvider for ADW");
        }

        /// <summary>
        /// Always returns true; failures surface only as exceptions from InitialiseDB.
        /// </summary>
        public bool CheckAndCreateSeedDb()
        {
            _codeProvider.InitialiseDB();
            return true;
        }

        public async Task<string> GetAdwDescription(string codeType, string code, bool longDescription = true)
        {
            Log.Verbose($"{nameof(AdwService)}.{nameof(GetAdwDescription)}: codeType:{codeType}, code:{code}, longDescription:{longDescription}");

            var description = string.Empty;

            // An unknown code gives an empty string, not null.
            var adwCode = await _codeProvider.GetCode(codeType, code);
            if (adwCode != null)
            {
                description = longDescription ? adwCode.LongDescription : adwCode.ShortDescription;
            }
          
            return description;
        }

        private ICacheProvider _cacheProvider => IoC.ServiceFactory.Resolve<ICacheProvider>();

        /// <summary>
        /// ADW Code Retrieval : code type can be from specific ADW Related code types
        /// </summary>
        /// <param name="codeType">ADW Code Type to be fetched <see cref="AdwCodeValue"/></param>
        /// <param name="current">Whether we need codes that are current. If true then return current codes otherwise all codes</param>
        /// <param name="longDescription">Description type - refer to  <see cref="AdwCode"/> and ADW Code type - not to be confused with AdwCodeType</param>
        /// <returns>list of codes based on criteria passed</returns>
        public async Task<List<AdwCode>> GetAdwCodes(string codeType, bool current = true, bool longDescription = true)
        {
            try
            {
                Log.Verbose($"{nameof(AdwService)}.{nameof(GetAdwCodes)}: codeType:{codeType}, current:{current}, longDescription:{longDescription}");

                // Current and all-codes lists are cached under separate keys, e.g. "JTYR.Current".
                // longDescription is not in the key, so whichever description type loads first is
                // the one served for twelve hours.
                var key = codeType + "." + (current ? "Current" : "NotCurrent");
                var cacheClassification = CacheClassification.AdwService;

                if (!_cacheProvider.IsCached(key, cacheClassification))
                {
                    var adwCodes = new List<AdwCode>();
                    var results = await _codeProvider.ListCodes(current, codeType);
                    if (results != null)
                    {
                        adwCodes = results
                            .Select(item => new AdwCode(item.Value, longDescription ? item.LongDescription : item.ShortDescription))
                            .OrderBy(c => c.Description)
                            .ToList();
                    }

                    // Checked again because another call may have filled the cache during the
                    // await; the first stored list wins.
                    if (!_cacheProvider.IsCached(key, cacheClassification))
                    {
                        _cacheProvider.Set(key, adwCodes, _cacheProvider.TwelveHours, cacheClassification);
                    }
                }

                // Read back from the cache, so callers share one list instance.
                return _cacheProvider.Get<List<AdwCode>>(key, cacheClassification);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"{nameof(AdwService)}.{nameof(GetAdwCodes)}");
                throw;
            }
        }

        /// <summary>
        /// Get a single related code by a subordinate (value) code.
        /// For each subordinate we can only have one dominant, so effectively, only one return record (one in the return list) will be returned.
        /// </summary>
        /// <param name="relatedCodeType">ADW related code type <see cref="AdwRelCodeType"/></param>
        /// <param name="searchCode">ADW code type <see cref="AdwCodeValue"/></param>
        /// <returns>List of related codes (but could only be one) that correspond to the related code passed.</returns>
        public async Task<List<AdwCode>> GetRelatedCodeBySubCode(string relatedCodeType, string searchCode)
        {
            Log.Verbose($"{nameof(AdwService)}.{nameof(GetRelatedCodeBySubCode)}: relatedCodeType:{relatedCodeType}, searchCode:{searchCode}");
           // Loads every current dominant pair of the type and then filters in memory on the
           // subordinate value with an ordinal match.
           return (await GetRelatedCodes(relatedCodeType, null, true, true, true)).Where(a => a.Code.Equals(searchCode, StringComparison.Ordinal)).ToList();
        }

        public async Task<List<AdwCode>> GetRelatedCodes(string relatedCodeType, string searchCode)
        {
            Log.Verbose($"{nameof(AdwService)}.{nameof(GetRelatedCodes)}: relatedCodeType:{relatedCodeType}, searchCode:{searchCode}");
           return await GetRelatedCodes(relatedCodeType, searchCode, true, true, true);
        }

        public async Task<List<AdwCode>> GetRelatedCodes(string relatedCodeType, string searchCode, bool dominant, bool current, bool longDescription)
        {
            Log.Verbose($"{nameof(AdwService)}.{nameof(GetRelatedCodes)}: relatedCodeType:{relatedCodeType}, searchCode:{searchCode}, dominant:{dominant}, current:{current}, longDescription:{longDescription}");
 
           IEnumerable<AdwCode> relatedAdwCodes = new List<AdwCode>();
           var results = await _codeProvider.ListRelatedCodes(searchCode, dominant, current, relatedCodeType);
           if (results != null) {
               if (dominant) {
                   // When dominant, each result holds the subordinate value and description, and
                   // CodeType holds the dominant value. The else branch mirrors this the other way
                   // round.
                   relatedAdwCodes = results.Select(item => new AdwCode(item.SubordinateValue, 
                       longDescription ? item.SubordinateLongDescription : item.SubordinateShortDescription) { CodeType = item.DominantValue });
               } else {
                   relatedAdwCodes = results.Select(item => new AdwCode(item.DominantValue, 
                       longDescription ? item.DominantLongDescription  : item.DominantShortDescription) { CodeType = item.SubordinateValue });
               }

               relatedAdwCodes = relatedAdwCodes.OrderBy(c => c.Description);
           }
           
           // A null result from the provider yields an empty list.
           return relatedAdwCodes?.ToList() ?? new List<AdwCode>();
        }

        public async Task<List<RelatedCodeModel>> ListAllRelatedCodes(string relatedCodeType, bool currentCodesOnly = true)
        {
            Log.Verbose($"{nameof(AdwService)}.{nameof(ListAllRelatedCodes)}: relatedCodeType:{relatedCodeType}, currentCodesOnly:{currentCodesOnly}");

            // An empty search code asks for all pairs of the type. A null result would throw at
            // the Select below.
            var results = await _codeProvider.ListRelatedCodes(string.Empty, true, currentCodesOnly, relatedCodeType);

            return results
                .Select<CachedRelatedCode, RelatedCodeModel>(relatedCode => new RelatedCodeModel(relatedCode))
                .ToList()
                .OrderBy(r => r.DominantLongDescription)
                .ToList();
            }
        }
}
