/*
 * Shows favourite Provider objects through an IList and passes the whole Provider, not an ID, when
 * opening details.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IFavouriteProvidersView : IBaseView
    {
        string Message { set; }
        IList<Provider> Providers { set; }
        void NavigateToProviderDetailsView(Provider provider);
    }
}
