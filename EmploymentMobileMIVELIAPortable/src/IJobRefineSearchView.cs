/*
 * Refine-search form in which each option list is a write-only AdwCode array paired with a
 * selected code string read back by the presenter, plus location and toggle flags.
 */
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobRefineSearchView : IBaseView
    {
        string PostcodeSuburb { get; set; }

        bool EnablePostcodeSuburb { get; set; }

        AdwCode[] ListJobType { set; }

        string SelectedJobTypeCode { get; set; }

        AdwCode[] ListJobAges { set; }

        string SelectedJobAgesCode { get; set; }

        AdwCode[] ListSortBy { set; }

        string SelectedSoryByCode { get; set; }

        AdwCode[] ListDistance { set; }

        string SelectedDistance { get; set; }

        bool IsDistanceDropDownVisible { get; set; }

        bool ShowGPSIcon { get; set; }

        bool ExcludeSimilarResults { get; set; }

		/// <summary>
		/// Sends the criteria together with a bool result flag in a single call.
		/// </summary>
		void NavigateToJobListView(JobSearchCriteria jsc, bool result);

        /// <summary>
        /// Write-only, so the presenter cannot query the current mode from the view.
        /// </summary>
        bool IsLocationBasedSearchMode { set; }

        AdwCode[] ListOccupation { set; }

        string SelectedOccupationCode { get; set; }
    }
}
