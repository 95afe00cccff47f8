/*
 * Provider choice list with a readable postcode and write-only TransitionProvider items, opening
 * details for one provider.
 */
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderChoiceListView : IBaseView
    {
        string PostCode { set; get; }
        IList<TransitionProvider> Providers { set; }
        void NavigateToProviderDetailsView(TransitionProvider transitionProvider);
    }
}
