/*
 * Registers the app's service, data-access and controller types with the IOCC container so they
 * can be resolved by interface or by class. Each call maps an interface to its implementation, or
 * registers a concrete class under its own type. Some go through Register and others through
 * RegisterSingleton. The MIVELIAPortable alias points at the Services.Implementation namespace,
 * while unaliased types such as ActivityService come from the imported namespaces. These
 * registrations must be in place before any of these types are resolved through the container.
 */
using Employment.Mobile.MIVELIA.Portable.LocalDB;
using Employment.Mobile.MIVELIA.Portable.Services;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Interface;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.IoC;
using MIVELIAPortable = Employment.Mobile.MIVELIA.Portable.Services.Implementation;
using BasePortable = Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public static class IOCManagerPortable
    {
        /// <summary>
        /// Runs every registration in one pass; it keeps no state of its own, so all that matters
        /// is that it runs before the first resolve.
        /// </summary>
        public static void RegisterClasses()
        {
            //BasePortable Services
            IOCC.RegisterSingleton<BasePortable.ISingleSignOnService, BasePortable.SingleSignOnService>();

            //Local Portable Services
            IOCC.Register<IActivityService, ActivityService>();
            // These local services are registered with Register, unlike the JobSeeker,
            // ParticipationHistory, MenuOverride and Favourite entries below, which use
            // RegisterSingleton.
            IOCC.Register<IAppointmentService, AppointmentService>();
            IOCC.Register<IInternshipService, InternshipService>();
            IOCC.Register<IJobApplicationService, JobApplicationService>();
            IOCC.RegisterSingleton<IJobSeekerService, JobSeekerService>();
            IOCC.Register<IJobSeekerDocumentService, JobSeekerDocumentService>();
            IOCC.Register<IJobseekerLastLogonService, JobseekerLastLogonService>();
            IOCC.Register<IProviderService, ProviderService>();
            IOCC.Register<IToDoService, ToDoService>();
            IOCC.RegisterSingleton<IParticipationHistoryService, ParticipationHistoryService>();
            // MenuOverride is named through the alias, so the Services.Implementation class is the
            // one bound to IMenuOverride.
            IOCC.RegisterSingleton<IMenuOverride, MIVELIAPortable.MenuOverride>();
            IOCC.RegisterSingleton<IFavouriteService, FavouriteService>();
            
            //Local Portable DB 
            IOCC.RegisterSingleton<ActivitySearchCriteriaDAL>();
            // The DAL classes are registered by concrete type with no interface, so callers
            // resolve them by class name.
            IOCC.RegisterSingleton<JobSearchCriteriaDAL>();
            IOCC.RegisterSingleton<AppointmentDAL>();
            IOCC.RegisterSingleton<ContactMyProviderDAL>();
            IOCC.RegisterSingleton<EppDAL>();
            IOCC.RegisterSingleton<FrequentButtonsDAL>();
            IOCC.RegisterSingleton<OIDCDAL>();

            // Each of these implementations is taken from the Services.Implementation namespace
            // through the MIVELIAPortable alias.
            IOCC.RegisterSingleton<IInboxService, MIVELIAPortable.InboxService>();
            IOCC.RegisterSingleton<INudgeService, MIVELIAPortable.NudgeService>();
            IOCC.RegisterSingleton<ICareerProfileService, MIVELIAPortable.CareerProfileService>();
            IOCC.RegisterSingleton<IInterviewService, MIVELIAPortable.InterviewService>();
            IOCC.RegisterSingleton<IHydraCacheService, MIVELIAPortable.HydraCacheService>();
            IOCC.RegisterSingleton<IDismissalService, MIVELIAPortable.DismissalService>();
            IOCC.RegisterSingleton<IJobEffortService, MIVELIAPortable.JobEffortService>();
            IOCC.RegisterSingleton<ITipsAndAdviceService, MIVELIAPortable.TipsAndAdviceService>();
            IOCC.RegisterSingleton<IVacancyService, MIVELIAPortable.VacancyService>();

            // INewsService is qualified through the BasePortable alias, so the
            // Base.Portable.Interface contract is the one mapped to the implementation here.
            IOCC.RegisterSingleton<BasePortable.Interface.INewsService, MIVELIAPortable.NewsService>();
            IOCC.RegisterSingleton<IPointsService, MIVELIAPortable.PointsService>();
            // JobseekerMessageService is not aliased, so it resolves from the imported namespaces
            // rather than from Services.Implementation.
            IOCC.RegisterSingleton<IJobseekerMessageService, JobseekerMessageService>();
            IOCC.RegisterSingleton<IRegexService, MIVELIAPortable.RegexService>();
            IOCC.RegisterSingleton<IVacancyService, MIVELIAPortable.VacancyService>();
            IOCC.RegisterSingleton<IOccupationService, MIVELIAPortable.OccupationService>();
            
            //Controllers
            IOCC.RegisterSingleton<ActivityDetailsController>();
        }
    }
}
