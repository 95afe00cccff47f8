/*
 * Provider sort orders in ascending and descending pairs for each key; None is 0 and NameAscending
 * is 1.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Provider
{
    public enum ProviderSearchOrder
    {
        None,
        NameAscending,
        NameDescending,
        LocationAscending,
        LocationDescending,
        StarRatingAscending,
        StarRatingDescending,
        DistanceAscending,
        DistanceDescending
    }
}
