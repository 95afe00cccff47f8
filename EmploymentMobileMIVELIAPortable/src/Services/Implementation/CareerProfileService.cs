/*
 * Reads and replaces the career profile's preferred locations and occupations against the
 * careerprofile endpoints. Reads go through GetFromCacheOrWebService under the CareerProfile
 * classification, with a callback that performs the web call. Writes first remove the matching
 * cache entry, and they also remove "Profile" from the CacheThirtyDays classification so that
 * dependent data is refetched. Each call temporarily forces _webServiceClient.ShowErrorMsg to true
 * and then restores the previous value. The delete methods are built on the read and replace
 * methods.
 */
using System.Collections.Generic;
using System.Linq;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    /// <summary>
    /// Keeps the career profile's preferred locations and occupations, with reads served through
    /// the CareerProfile cache classification.
    /// </summary>
    public class CareerProfileService : BaseService, ICareerProfileService
    {
        /// <summary>
        /// The callback is handed to GetFromCacheOrWebService under the key "Locations" and makes
        /// the GET request.
        /// </summary>
        public async System.Threading.Tasks.Task<List<string>> GetLocations()
        {
            return await GetFromCacheOrWebService(key: "Locations", CacheClassification.CareerProfile, null, async () => 
                   {
                       Log.Verbose("CareerProfileService.GetLocations");
                
                       // The previous flag is saved so it can be restored after the call. There is
                       // no try/finally, so an exception from Get leaves the flag set to true.
                       bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
                       _webServiceClient.ShowErrorMsg = true;
                       List<string> result = await Get<List<string>>("careerprofile/locations");
                       _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
                       return result;
                   }
            );
        }

        public async System.Threading.Tasks.Task<List<Occupation>> GetOccupations()
        {
            return await GetFromCacheOrWebService(key: "Occupations", CacheClassification.CareerProfile, null, async () =>
                    {
                        Log.Verbose("CareerProfileService.GetOccupations");
                
                        bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
                        _webServiceClient.ShowErrorMsg = true;
                        List<Occupation> result = await Get<List<Occupation>>("careerprofile/occupationList");
                        _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;

                        return result;
                    }
            );
        }

        /// <summary>
        /// Removing the "Locations" entry first means GetFromCacheOrWebService finds no cached
        /// value and runs the callback, so the list returned by the PUT is what gets stored for
        /// later GetLocations calls.
        /// </summary>
        public async System.Threading.Tasks.Task<List<string>> ReplaceLocations(List<string> codes)
        {
            _cacheProvider.Remove(key: "Locations", CacheClassification.CareerProfile);
            return await GetFromCacheOrWebService(key: "Locations", CacheClassification.CareerProfile, null, async () =>
            {
                Log.Verbose($"CareerProfileService.ReplaceLocations: codes:{string.Join(",",codes)}");

                bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
                _webServiceClient.ShowErrorMsg = true;
                List<string> result = await Put<List<string>, List<string>>("careerprofile/locations", codes);
                _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
                // Drops the cached "Profile" entry so that data derived from the profile is
                // fetched again.
                _cacheProvider.Remove(key: "Profile", CacheClassification.CacheThirtyDays);       
                return result;
            }
            );
        }

        /// <summary>
        /// Unlike ReplaceLocations, the result is not cached here. The removed "Occupations" entry
        /// is refilled by the next GetOccupations call.
        /// </summary>
        public async System.Threading.Tasks.Task<List<string>> ReplaceOccupations(List<Occupation> occupations)
        {
            _cacheProvider.Remove(key: "Occupations", CacheClassification.CareerProfile);
            Log.Verbose("CareerProfileService.ReplaceOccupations");
                
            bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            // Only each occupation's Code is sent. A null list is sent as null because of the ?.
            // operator.
            List<string> result = await Put<List<string>, List<string>>("careerprofile/occupations", occupations?.Select(c => c.Code).ToList());
            _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
            _cacheProvider.Remove(key: "Profile", CacheClassification.CacheThirtyDays);
            return result;
        }

        /// <summary>
        /// Reads the current locations, which may come from the cache, and removes the code only if
        /// it is present. For example, with ["A","B"] and code "B", ReplaceLocations(["A"]) is
        /// called; with code "C", nothing is sent.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteLocation(string code)
        {
            var currentList = await GetLocations();
            if (currentList.Contains(code))
            {
                // The code is removed from a copy, so the list returned by GetLocations is left
                // unchanged. Remove drops only the first match.
                var newList = new List<string>(currentList);
                newList.Remove(code);
                await ReplaceLocations(newList);
            }
        }

        /// <summary>
        /// With occupations A, B, B and code "B", every B is filtered out and ReplaceOccupations
        /// receives [A]. A code that does not match any occupation sends nothing.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteOccupation(string code)
        {
            var currentList = await GetOccupations();
            if (currentList.Any(o => o.Code == code))
            {
                await ReplaceOccupations(currentList.Where(a => a.Code != code).ToList());
            }
        }
    }
}
