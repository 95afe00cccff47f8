/*
 * Vacancy sort orders in ascending and descending pairs by title, date added and location; None is
 * zero.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public enum VacancySearchOrder
    {
        None,
        TitleAscending,
        TitleDescending,
        DateAddedAscending,
        DateAddedDescending,
        LocationAscending,
        LocationDescending
    }
}
