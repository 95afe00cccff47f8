/*
 * Why an item left the cache. DurationExpired is 0, and the rest count up to Other at 8.
 */
namespace Employment.Mobile.Base.Portable.Models.Cache
{
    public enum CacheEvictionReason
    {
        DurationExpired = 0,
        Capacity,
        Replaced,
        Removed,
        PlatformClear,
        Cleared,
        LoggingOut,
        UserTriggered,
        Other,
    }
}
