/*
 * To-do action kinds, from StatusOnly at 0 to ExternalNavigation at 6.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public enum ActionType
    {
        StatusOnly,
        InAppNavigation,
        VisitWebsite,
        PaymentSuspension,
        WatchAVideo,
        CompleteAPTTask,
        ExternalNavigation
    }
}
