/*
 * Declares asynchronous provider operations. They search providers, fetch one provider by site,
 * contract and specialty codes, and build provider details together with a map. Other members turn
 * search results or favourites into GenericList models, and two handle the favourite and share
 * actions on a provider's details.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Provider;
using Employment.Mobile.MIVELIA.Portable.Models.Providers;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Forms;
using Maps = Xamarin.Forms.Maps;


namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderService
    {
        Task<DetailsAndMap> GetDetailsAndMap(ProviderDetails providerDetails);
        Task<ListResult<Provider>> SearchProviders(ProviderSearchCriteria criteria);
        Task<ProviderDetails> GetProvider(string siteCode, string contractType, string specialtyType);
        Task<GenericList> GetProviderGenericListModel(ProviderSearchCriteria searchCriteria);
        /// <summary>
        /// Takes an existing GenericList together with the criteria and returns a GenericList,
        /// unlike GetProviderGenericListModel, which starts from the criteria alone.
        /// </summary>
        Task<GenericList> GetProvidersAsGenericListItems(GenericList genericList,ProviderSearchCriteria searchCriteria);
        Task<GenericList> GetGenericProviderFavouritesListModel();
        /// <summary>
        /// Returns ProviderDetails after the favourite action, while Share_Touch returns a bare
        /// Task with no result.
        /// </summary>
        Task<ProviderDetails> Favourite_Touch(ProviderDetails providerDetails);
        Task Share_Touch(ProviderDetails providerDetails);
    }
}
