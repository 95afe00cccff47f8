/*
 * Wraps one cached value with its priority, size, caching time and time to live, and can fire a
 * one-shot event when the entry is evicted. The constructor starts the expiry clock, and callers
 * pass their own current time to IsExpired.
 */
using System;

namespace Employment.Mobile.Base.Portable.Models.Cache
{
    public class CacheObject
    {
        private TimeSpan timeToLive;
        public event EventHandler<ExpiredCacheItemEventArgs> ExpiredEvent;

        public CacheObject(object cachedObject, TimeSpan timeSpan, CacheItemPriority cachePriority = CacheItemPriority.Normal, long size = 1, EventHandler<ExpiredCacheItemEventArgs> expiredEvent = null)
        {
            Priority = cachePriority;
            CachedObject = cachedObject;
            SetCacheDuration(timeSpan);
            Size = size;
            if (expiredEvent != null)
            {
                ExpiredEvent += expiredEvent;
            }
        }

        public DateTime LastAccessed { get; set; }
        public DateTime CachedAt { get; private set; }
        public object CachedObject { get; private set; }
        public long Size { get; private set; }
        public CacheItemPriority Priority { get; private set; }

        /// <summary>
        /// The entry is expired only once now is strictly past CachedAt plus the time to live:
        /// cached at 10:00:00 for 30 seconds, it is still live at 10:00:30 and expired at 10:00:31.
        /// </summary>
        public bool IsExpired(DateTime now)
        {
            return CachedAt.Add(timeToLive) < now;
        }

        public void RaiseExpiredEvent(CacheEvictionReason evictionReason)
        {
            ExpiredEvent?.Invoke(this,
                new ExpiredCacheItemEventArgs
                {
                    CachedObject = CachedObject,
                    CacheEvictionReason = evictionReason
                });
            // Dropping every handler after raising means each subscriber hears about this entry at
            // most once, even if eviction is reported again.
            ExpiredEvent = null;
        }

        private void SetCacheDuration(TimeSpan timeSpan)
        {
            // TimeSpan.MinValue is treated as no usable duration and becomes ten seconds.
            timeToLive = timeSpan == TimeSpan.MinValue ? TimeSpan.FromSeconds(10) : timeSpan;
            CachedAt = System.DateTime.Now;
        }
    }
}
