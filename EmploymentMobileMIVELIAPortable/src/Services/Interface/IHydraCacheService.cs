/*
 * Clears a cache entry by key, or by key plus a typed value, and reports the outcome as a bool.
 */
using System;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IHydraCacheService
    {
        Task<Boolean> ClearCachedItem(string cacheKey);
        Task<bool> ClearCacheWithType<T>(T toClear, string cacheKey);
    }
}
