/*
 * Registers the base layer's services, local database connections, data-access classes and helpers
 * with the IOCC container, all as singletons. Each interface line binds it to the implementation
 * named beside it, while the lines after the comment register concrete types by themselves.
 */
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Implementation;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Infrastructure.Adw.CacheProvider;
using Employment.Mobile.SystemPortable.IoC;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Registrations of the base layer; runs first, so later layers can override them.
    /// </summary>
    public static class IOCManagerBase
    {
        public static void RegisterClasses()
        {
            // Interface registrations: callers resolve the interface and receive the
            // implementation type paired with it here.
            IOCC.RegisterSingleton<IWebServiceClient, WebServiceClient>();
            IOCC.RegisterSingleton<ICacheProvider, CacheProvider>();
            IOCC.RegisterSingleton<IAppSettingsService, AppSettingsService>();
            IOCC.RegisterSingleton<IAdwService, AdwService>();
            IOCC.RegisterSingleton<IAddressService, AddressService>();
            IOCC.RegisterSingleton<ICMSService, CMSService>();
            IOCC.RegisterSingleton<IFileStorageService, FileStorageService>();
            IOCC.RegisterSingleton<IBlueWordService, BlueWordService>();
            IOCC.RegisterSingleton<ILocationService, LocationService>();
            IOCC.RegisterSingleton<IPermissionsRequester, PermissionsRequester>();
            IOCC.RegisterSingleton<ILinkTransformService, LinkTransformService>();
            IOCC.RegisterSingleton<IPortableInitialisationService, PortableInitialisationService>();
            IOCC.RegisterSingleton<ITopMostViewService, TopMostViewService>();
            IOCC.RegisterSingleton<ISystemService, SystemService>();
            IOCC.RegisterSingleton<IPushNotificationsService, PushNotificationsService>();

            // Local storage: one connection per database, shared by every DAL.
            IOCC.RegisterSingleton<AppDatabaseConnection>();
            // Concrete types with no interface are resolved by their own class, so anything
            // depending on them names the class directly.
            IOCC.RegisterSingleton<AdwConnection>();
            IOCC.RegisterSingleton<FileService>();
            IOCC.RegisterSingleton<CodeProvider>();
            // The DAL registrations follow the connections; as singletons they are shared by every
            // caller that resolves them.
            IOCC.RegisterSingleton<KeyValueDAL>();
            IOCC.RegisterSingleton<MenuDAL>();
            IOCC.RegisterSingleton<FavouriteDAL>();
            IOCC.RegisterSingleton<DownloadFileDAL>();
            IOCC.RegisterSingleton<ExceptionDAL>();
        }
    }
}
