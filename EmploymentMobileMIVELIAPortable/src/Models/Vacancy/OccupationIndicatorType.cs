/*
 * Has the same members as the JobOutlook OccupationIndicatorType but is a distinct type, so
 * converting between them needs a cast.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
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
