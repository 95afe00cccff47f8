/*
 * Exercises the cache provider directly, without the shared environment: absolute expiry,
 * replacing a key with its eviction callback, clearing one classification, and eviction by
 * priority over a size limit. Each test builds its own provider, so entries never carry over
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services.Implementation;
using Xunit;

namespace Employment.Mobile.Tests.Base
{
    public class CacheProviderTests
    {
        [Fact]
        public void EntryExpiresAfterItsAbsoluteExpiry()
        {
            var cache = new CacheProvider();
            cache.Set("key", "value", TimeSpan.FromMilliseconds(50), CacheClassification.JobSearch);

            Assert.True(cache.IsCached("key", CacheClassification.JobSearch));
            Assert.Equal("value", cache.Get<string>("key", CacheClassification.JobSearch));
            // Sleeping more than twice the 50 ms expiry leaves a margin before the entry must be
            // gone.
            Thread.Sleep(120);
            Assert.False(cache.IsCached("key", CacheClassification.JobSearch));
        }

        [Fact]
        public void SettingAKeyAgainReplacesItAndReportsTheReason()
        {
            var cache = new CacheProvider();
            var reasons = new List<CacheEvictionReason>();
            // Only the first entry has the callback; replacing it reports Replaced exactly once.
            cache.Set("key", 1, cache.OneDay, CacheClassification.JobSearch, expiredEvent: (s, e) => reasons.Add(e.CacheEvictionReason));
            cache.Set("key", 2, cache.OneDay, CacheClassification.JobSearch);

            Assert.Equal(2, cache.Get<int>("key", CacheClassification.JobSearch));
            Assert.Equal(new[] { CacheEvictionReason.Replaced }, reasons);
        }

        [Fact]
        public void ClearingAClassificationLeavesTheOthers()
        {
            var cache = new CacheProvider();
            cache.Set("a", "1", cache.OneDay, CacheClassification.JobSearch);
            cache.Set("b", "2", cache.OneDay, CacheClassification.CareerProfile);

            // ClearCache returns how many entries it removed, here only the JobSearch one.
            Assert.Equal(1, cache.ClearCache(CacheClassification.JobSearch));
            Assert.False(cache.IsCached("a", CacheClassification.JobSearch));
            Assert.True(cache.IsCached("b", CacheClassification.CareerProfile));
        }

        [Fact]
        public void OverCapacityLowPriorityGoesBeforeNeverRemove()
        {
            // With a limit of 10 and entries of size 4, keep and low total 8. Adding new would
            // reach 12, so low is evicted while the never-remove entry and the new one stay.
            var cache = new CacheProvider { SizeLimit = 10, CompactionPercentage = 0.5 };
            cache.Set("keep", "k", cache.OneDay, CacheClassification.JobSearch, size: 4, cachePriority: CacheItemPriority.NeverRemove);
            cache.Set("low", "l", cache.OneDay, CacheClassification.JobSearch, size: 4, cachePriority: CacheItemPriority.Low);
            cache.Set("new", "n", cache.OneDay, CacheClassification.JobSearch, size: 4);

            Assert.True(cache.IsCached("keep", CacheClassification.JobSearch));
            Assert.False(cache.IsCached("low", CacheClassification.JobSearch));
            Assert.True(cache.IsCached("new", CacheClassification.JobSearch));
        }
    }
}
