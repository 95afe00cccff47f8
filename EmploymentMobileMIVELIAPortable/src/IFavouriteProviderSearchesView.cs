/*
 * Shows saved provider searches as strings or a message, and opens the provider list from a
 * ProviderSearchCriteria argument named jsc.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IFavouriteProviderSearchesView : IBaseView
    {
        string Message { set; }
        List<string> FavouriteList { set; }

        void NavigateToProviderListView(ProviderSearchCriteria jsc);
    }
}
