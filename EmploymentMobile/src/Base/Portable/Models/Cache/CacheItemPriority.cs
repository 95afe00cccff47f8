namespace Employment.Mobile.Base.Portable.Models.Cache
{
    /// <summary>
    /// Priority of a cache entry, from Low (0) to High (2).
    /// NeverRemove is the highest value, above High, so it is never evicted.
    /// </summary>
    public enum CacheItemPriority
    {
        Low = 0,
        Normal = 1,
        High = 2,
        NeverRemove
    }
}
