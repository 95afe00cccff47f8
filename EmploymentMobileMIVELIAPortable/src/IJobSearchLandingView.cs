/*
 * Landing search form with a keyword and a location, opening either the results or the advanced
 * form with both values passed along.
 */
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobSearchLandingView : IBaseView
    {
        string Keyword { get; set; }

        string SelectedJobLocation { get; set; }

        void NavigateToJobListView(JobSearchCriteria jsc);

        void NavigateToJobSearchAdvancedView(string keyword, string location);
    }
}
