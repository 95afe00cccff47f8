/*
 * Contract for a view listing activities: it exposes its search criteria and sort choice, takes
 * the results, and opens one activity's details.
 */
using System.Collections.Generic;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IActivityListView : IBaseView
    {
        string Message { get; set; }
        string SortBy { get; set; }
        ActivitySearchCriteria SearchCriteria { get; }
        /// <summary>
        /// Set-only; the controller pushes results in and never reads them back.
        /// </summary>
        List<ActivityModel> Activities { set; }
        void NavigateToActivityDetailsView(ActivityModel activity);
    }
}
