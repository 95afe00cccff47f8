/*
 * Names the dashboard data that a cache update is for, with one member per area plus All; None is
 * zero.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.DashboardItems
{
    public enum DashboardCacheUpdateFor
    {
        None,
        All,
        JobseekerEffort,
        ToDoList,
        Nudges,
        JobPlanApproval,
        Inbox,
        JobsOfInterest,
        WelcomeVideo,
        TipsAndAdvice,
        ParticipationHistory,
        /// <summary>
        /// Earlier members count up from 0 to ParticipationHistory at 10, no member takes 11, and
        /// the rest count on from 12, so VideoContentInfo is 28.
        /// </summary>
        JobseekerMessage = 12,
        LightTouchReEngagement,
        Appointment,
        AppointmentsAll,
        ArrangedPointsGenerationDataCache,
        Card,
        Compliance,
        Dashboard,
        JobActivity,
        JobApplications,
        JobPlanNavigation,
        Manual,
        NavigateBack,
        PBAS,
        Tasks,
        Vacancies,
        VideoContentInfo
    }
}
