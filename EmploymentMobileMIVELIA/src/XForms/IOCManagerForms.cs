/*
 * Maps service interfaces to implementations, and registers list controllers under their own
 * types, through RegisterSingleton. Call RegisterClasses before anything resolves these types.
 * Types not listed here are built through their constructors when resolved.
 */
using Employment.Mobile.MIVELIA.XForms.Services.Implementation;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.SystemPortable.IoC;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.XForms
{
    public static class IOCManagerForms
    {
        /// <summary>
        /// The following classes are registered as interface/target concrete class
        /// Everything else is resolved in the constructor
        /// </summary>
        public static void RegisterClasses()
        {
            IOCC.RegisterSingleton<IJobPlanService, JobPlanService>();
            IOCC.RegisterSingleton<IFileBrowseService, FileBrowseService>();

            // These controllers are registered under their concrete type, with no interface, so
            // callers must resolve them by the controller class itself.
            IOCC.RegisterSingleton<VacancyListController>();
            IOCC.RegisterSingleton<InboxListController>();
            IOCC.RegisterSingleton<ProviderListController>();
            IOCC.RegisterSingleton<ActivityListController>();
            IOCC.RegisterSingleton<IOIDCService, OIDCService>();
            IOCC.RegisterSingleton<IOAuthProxySettings, OAuthProxySettings>();
        }
    }
}
