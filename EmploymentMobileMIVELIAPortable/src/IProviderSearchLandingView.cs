/*
 * Provider search form with write-only AdwCode type options, a selected AdwCode type, a location
 * string and navigation by ProviderSearchCriteria.
 */
using System;
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderSearchLandingView : IBaseView
    {
        AdwCode[] ProviderTypeList { set; }
        AdwCode SelectedProviderType { set; get; }
        String SelectedProviderLocation { set; get; }
        void NavigateToProviderListView(ProviderSearchCriteria searchCriteria);
    }
}
