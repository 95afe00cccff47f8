/*
 * Wraps one page of activity search results with its reported total.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Activity
{
    public class ActivitySearchResult
    {
        /// <summary>
        /// A short holds at most 32767, so the total cannot exceed that.
        /// </summary>
        public short TotalCount { get; set; }
        public ActivityModel[] Results { get; set; }
    }
}
