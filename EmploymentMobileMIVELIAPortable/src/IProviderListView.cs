/*
 * Provider results list with title, message and distance text, an integer sort choice, write-only
 * Provider items and navigation to one provider's details.
 */
using System;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderListView : IBaseView
    {
        String Title { set; get; }
        String Message { set; get; }
        String Distance { set; get; }
        int SortBy { set; get; }
        List<Provider> Providers { set; }
        void NavigateToProviderDetailsView(Provider provider);
    }
}
