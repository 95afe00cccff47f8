/*
 * A factory contract creates notifiers, which show a local notification or cancel one by id.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface ILocalNotifications
    {
        ILocalNotifier CreateLocalNotifier();
    }

    public interface ILocalNotifier
    {
        void Notify(LocalNotification notification);
        void Cancel(int notificationId);
    }
}
