/*
 * Shows saved job searches as strings or a message, and opens the job list from a
 * JobSearchCriteria, which the presenter must build because the list holds only strings.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IFavouriteJobSearchesView : IBaseView
    {
        string Message { set; }
        List<string> FavouriteList { set; }

        void NavigateToJobListView(JobSearchCriteria jsc);
    }
}
