/*
 * Kinds of occupation indicator for job outlook data; Misc is zero.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public enum OccupationIndicatorType
    {
        Misc,
        Earnings,
        Size,
        Opportunities,
        PayTrend
    }
}
