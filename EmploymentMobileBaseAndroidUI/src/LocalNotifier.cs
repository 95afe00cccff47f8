/*
 * Schedules and cancels local notifications through AlarmManager. Each alarm fires a broadcast to
 * AlarmReceiver, which builds the notification from the extras set here. Notify and Cancel refer
 * to the same alarm by using the notification Id as the PendingIntent request code.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Serilog;
using Employment.Mobile.Base.Portable;
using static Android.Support.V4.App.NotificationCompat;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Local notifier
    /// </summary>
    public class LocalNotifier : ILocalNotifier
    {
        /// <summary>
        /// Notify the specified notification.
        /// </summary>
        /// <param name="notification">Notification.</param>
        public void Notify(LocalNotification notification)
        {
            //register with Notfication Service to trigger
            DateTime notificationTime = notification.NotifyTime;
            // Converts to Unix epoch milliseconds. A DateTime of Kind Unspecified is treated as
            // local time by ToUniversalTime. Example: 1970-01-01 00:00:01 UTC gives 1000.
            var triggerDateUtcMillis = (long) (notificationTime.ToUniversalTime() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
            var intent = new Intent(Application.Context, typeof(AlarmReceiver));
            intent.PutExtra("id", notification.Id);
            intent.PutExtra("message", notification.Text);
            intent.PutExtra("title", notification.Title);
            intent.PutExtra("icon", notification.Icon);
            intent.PutExtra("mytype", notification.MyType);
            // The Id is the request code. Scheduling the same Id again matches the existing
            // PendingIntent, so its extras are updated and the earlier alarm is replaced.
            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, notification.Id, intent, PendingIntentFlags.UpdateCurrent);
            AlarmManager alarmManager = (AlarmManager) Application.Context.GetSystemService(Context.AlarmService);
            // Rtc uses wall-clock time and does not wake the device. On newer Android versions,
            // Set may deliver the alarm later than the requested time.
            alarmManager.Set(AlarmType.Rtc, triggerDateUtcMillis, pendingIntent);
        }

        /// <summary>
        /// Cancel the specified notificationId.
        /// </summary>
        /// <param name="notificationId">Notification identifier.</param>
        public void Cancel(int notificationId)
        {
            //cancel the alarm registered for this notification
            var intent = new Intent(Application.Context, typeof(AlarmReceiver));
            // Extras do not take part in PendingIntent matching, so a bare intent to AlarmReceiver
            // with the same request code finds the alarm that Notify created.
            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, notificationId, intent,0);
            AlarmManager alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);
        }
    }

}
