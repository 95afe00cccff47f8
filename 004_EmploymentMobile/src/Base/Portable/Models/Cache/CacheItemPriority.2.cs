namespace Employment.Mobile.Base.Portable.Models.Cache
{
    /// <summary>
    /// NeverRemove is the highest value, above High, so it is never evicted.
    /// </summary>
    public enum CacheItemPriority
    {
        Low = 0,
        Normal,
        High,
        NeverRemove
    }
}
