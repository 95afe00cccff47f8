/*
 * Basic search form with keyword, location and category codes, filters and recent searches, which
 * shows a message or opens the results.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobSearchView : IBaseView
    {
        string Keyword { get; set; }

        AdwCode[] ListLocations { set; }

        string SelectedLocationCode { get; set; }

        AdwCode[] ListCategory { set; }

        string SelectedCategoryCode { get; set; }

        bool ExcludeCommission { get; set; }

        bool IndigenousOnly { get; set; }

        string[] ListRecentSearches { set; }

		/// <summary>
		/// Two overloads accept either a JobSearchCriteria or a VacancySearchCriteria; the
		/// argument's static type picks one.
		/// </summary>
		void NavigateToJobListView(JobSearchCriteria jsc);

        void NavigateToJobListView(VacancySearchCriteria vacancySearchCriteria);

        void ShowMessage(string message);
    }
}
