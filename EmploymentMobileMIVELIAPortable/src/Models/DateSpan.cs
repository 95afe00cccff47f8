/*
 * Lower-case calendar unit names from year to day, with empty last at 4.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public enum DateSpan
    {
        year,
        month,
        week,
        day,
        empty
    }
}
