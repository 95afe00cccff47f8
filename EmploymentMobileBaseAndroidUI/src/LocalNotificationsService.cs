using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Android local notifications services.
    /// </summary>
    public class LocalNotificationsService : ILocalNotifications
    {
        /// <summary>
        /// Create a new <see cref="ILocalNotifier"/>
        /// </summary>
        /// <returns>The created <see cref="ILocalNotifier"/>.</returns>
        public ILocalNotifier CreateLocalNotifier()
        {
            // Each call returns a new notifier. Notifiers hold no state, so any instance can
            // cancel alarms set by another.
            return new LocalNotifier();
        }
    }
}
