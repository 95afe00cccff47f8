/*
 * Advanced search form whose selections are whole AdwCode objects rather than code strings,
 * together with a keyword, a location, an integer distance and exclusion flags.
 */
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobSearchAdvancedView : IBaseView
    {
        string Keyword { get; set; }

        string SelectedLocation { get; set; }

        /// <summary>
        /// Distance is an int here, whereas the refine view uses a code string.
        /// </summary>
        int Distance { get; set; }

        AdwCode SelectedOccupation { get; set; }

        AdwCode SelectedJobType { get; set; }

        AdwCode SelectedTenure { get; set; }

        AdwCode SelectedSalaryType { get; set; }

        AdwCode[] ListJobTypes { set; }

        AdwCode[] ListTenures { set; }

        AdwCode[] ListSalaryTypes { set; }

        bool NewJobsOnly { get; set; }

        bool ExcludeExternalJobs { get; set; }

        bool ExcludeCommissionJobs { get; set; }

        void NavigateToJobListView(JobSearchCriteria jsc);
    }
}
