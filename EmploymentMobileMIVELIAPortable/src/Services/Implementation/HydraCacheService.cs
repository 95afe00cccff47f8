using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using System;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    /// <summary>
    /// Class of Hydra Cache Service communication with back-end wrapper service to call HYDRA clients
    /// </summary>
    public class HydraCacheService : BaseService, IHydraCacheService
    {
        /// <summary>
        /// Clears out the cached item with specified cache key
        /// </summary>
        /// <param name="cacheKey">the specified cache key</param>
        /// <returns>the cache status of the cleared item</returns>
        public async System.Threading.Tasks.Task<bool> ClearCachedItem(string cacheKey)
        {
            // An empty string is passed only as the type argument, so the request carries
            // "type=String".
            return await ClearCacheWithType(string.Empty, cacheKey);
        }

        /// <summary>
        /// Clear out the cache for specified class.
        /// </summary>
        /// <typeparam name="T">Hydra client class type</typeparam>
        /// <param name="toClear">Cache class instance of HydraClient to clear cache with</param>
        /// <param name="cacheKey">Cache key of the cached item to remove</param>
        public async System.Threading.Tasks.Task<bool> ClearCacheWithType<T>(T toClear, string cacheKey)
        {
            // Only the runtime type name of toClear is sent, so a null toClear throws. cacheKey is
            // not URL-encoded, so characters such as '&' would alter the query.
            return await Post<string,bool>($"Security/ClearCacheWithType?type={toClear.GetType().Name}&cacheKey={cacheKey}", string.Empty);
        }
    }
}
