/*
 * Binds the Android implementations of the portable service interfaces in the IOCC container. All
 * but one are registered as singletons, so each resolves to a shared instance.
 * INativeBrowserService is the exception: it is registered with Register rather than
 * RegisterSingleton.
 */
using Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Implementation;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.IoC;

namespace Employment.Mobile.Base.AndroidUI
{
	public class IOCManagerPlatform
    {
        /// <summary>
        /// Must run before any of these interfaces are resolved from IOCC.
        /// </summary>
        public static void RegisterClasses()
        {
            IOCC.RegisterSingleton<IConnectivityService, ConnectivityService>();
            IOCC.RegisterSingleton<ITimeZoneService, TimeZoneService>();
			IOCC.RegisterSingleton<ITrackService, TrackService>();
			IOCC.RegisterSingleton<IFileService, FileService>();
			IOCC.RegisterSingleton<IStoreReviewService, StoreReviewService>();
			IOCC.RegisterSingleton<IMessageService, MessageService>();
            IOCC.RegisterSingleton<IAuthenticationService, AuthenticationService>();
            IOCC.RegisterSingleton<INavigationService, NavigationService>();
            IOCC.RegisterSingleton<IDocumentViewer, DocumentViewer>();
            // Uses Register rather than RegisterSingleton, unlike every other entry here.
            IOCC.Register<INativeBrowserService, NativeBrowserService>();
            IOCC.RegisterSingleton<ILauncherService, LauncherService>();
        }
    }
}
