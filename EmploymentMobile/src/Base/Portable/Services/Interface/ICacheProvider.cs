/*
 * A key-value cache whose entries are split by CacheClassification, and most members default to
 * Generic. It holds a size limit, a compaction percentage and a check interval, along with
 * ready-made TimeSpan durations. Calls cover lookup, storing with expiry, size, priority and an
 * expiry callback, removal with a reason, clearing, counting, swapping keys, and pausing and
 * resuming.
 */
using System;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    public interface ICacheProvider
    {
        long SizeLimit { get; set; }
        double CompactionPercentage { get; set; }
        double CacheCheckDurationMs { get; set; }
        TimeSpan OneDay { get; }
        TimeSpan TenMinutes { get; }
        TimeSpan ThirtyMinutes { get; }
        TimeSpan TwelveHours { get; }
        TimeSpan ThirtySeconds { get; }
        TimeSpan OneSecond { get; }

        bool IsCached(string key,
                      CacheClassification cacheClassification = CacheClassification.Generic);

        T Get<T>(string key,
                 CacheClassification cacheClassification = CacheClassification.Generic);

        /// <summary>
        /// With the defaults, an entry has no absolute expiry, counts as size 1 toward SizeLimit,
        /// has Normal priority and no expiry handler, and is stored as a first attempt; the stored
        /// value is returned as T.
        /// </summary>
        T Set<T>(string key,
                 T value,
                 TimeSpan? absoluteExpiry = null,
                 CacheClassification cacheClassification = CacheClassification.Generic,
                 long size = 1,
                 EventHandler<ExpiredCacheItemEventArgs> expiredEvent = null,
                 CacheItemPriority cachePriority = CacheItemPriority.Normal,
                 bool firstAttempt = true);

        /// <summary>
        /// When no reason is given, both Remove and ClearCache record the eviction as Removed.
        /// </summary>
        bool Remove(string key,
                    CacheClassification cacheClassification = CacheClassification.Generic,
                    CacheEvictionReason cacheEvictionReason = CacheEvictionReason.Removed);

        /// <summary>
        /// ClearCache acts on one classification, Generic unless another is passed, and returns an
        /// int.
        /// </summary>
        int ClearCache(CacheClassification cacheClassification = CacheClassification.Generic,
                       CacheEvictionReason cacheEvictionReason = CacheEvictionReason.Removed);

        int Count(CacheClassification cacheClassification = CacheClassification.Generic);

        /// <summary>
        /// Takes the original key and a new key within one classification, and returns a bool.
        /// </summary>
        bool SwapItems(string keyOriginal, string newKey, CacheClassification cacheClassification = CacheClassification.Generic);

        void Pause();

        void Resume();
    }
}
