/*
 * Contract for the activity search form: postcode, distance choices, current position and recent
 * searches, and navigation to results with the built criteria.
 */
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;

using Employment.Mobile.MIVELIA.Portable.Models.Activity;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IActivitySearchView : IBaseView
    {
        string Postcode { get; set; }
        bool ShowGPSIcon { get; set; }
        List<AdwCode> DistanceList { set; }
        string Distance { get; set; }
        GeoPosition CurrentLocation { get; set; }
        void NavigateToListView(ActivitySearchCriteria searchCriteria);
        List<string> ListRecentSearches { set; }
    }
}
