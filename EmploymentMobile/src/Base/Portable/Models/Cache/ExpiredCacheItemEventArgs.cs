/*
 * Tells expiry handlers which value was evicted and why.
 */
using System;

namespace Employment.Mobile.Base.Portable.Models.Cache
{
    public class ExpiredCacheItemEventArgs : EventArgs
    {
        public CacheEvictionReason CacheEvictionReason { get; set; }
        public object CachedObject { get; set; }
    }
}
