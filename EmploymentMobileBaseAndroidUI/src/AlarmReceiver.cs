/*
 * Turns a scheduled broadcast into a visible notification, reading the "id", "title", "message"
 * and "icon" extras that LocalNotifier puts on the intent. Tapping the notification opens the
 * app's launch activity with the same extras plus a "localnotification" flag. A missing or unknown
 * icon name falls back to the launcher icon.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Serilog;
using Environment = Android.OS.Environment;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Alarm receiver.
    /// </summary>
    [BroadcastReceiver]
    public class AlarmReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Raises the receive event.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="intent">Intent.</param>
        public override void OnReceive(Context context, Intent intent)
        {
            int notificationId = intent.GetIntExtra("id", 0);
            string title = intent.GetStringExtra("title");
            string message = intent.GetStringExtra("message");
            string iconName = intent.GetStringExtra("icon");

            // The launch intent gets every extra of the broadcast, so the opened activity can read
            // the notification's id, text and type. The flag marks that the launch came from a
            // notification.
            Intent alarmIntent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            alarmIntent.PutExtras(intent.Extras);
            alarmIntent.PutExtra("localnotification", true);
            // Request code 0 is the same for every notification, so with UpdateCurrent all of them
            // share one PendingIntent. Each new notification overwrites the extras a previously
            // posted one will deliver.
            var pendingIntent = PendingIntent.GetActivity(context, 0, alarmIntent, PendingIntentFlags.UpdateCurrent);

            var notificationManager = Application.Context.GetSystemService(Context.NotificationService) as NotificationManager;

            // Use BigTextStyle to display multi-line text in notification
            var bigTextStyle = new Android.Support.V4.App.NotificationCompat.BigTextStyle();
            bigTextStyle.BigText(title);

            // GetIdentifier returns 0 when no drawable has that name, and a null name leaves 0
            // too. Both cases reach the launcher-icon fallback below.
            int icon = 0;
            if (iconName != null)
            {
                icon = Application.Context.Resources.GetIdentifier(iconName, "drawable", Application.Context.PackageName);
            }
            if (icon == 0)
            {
                icon = Resource.Drawable.ic_launcher;
            }

            var notification = new Android.Support.V4.App.NotificationCompat.Builder(context)
                .SetContentIntent(pendingIntent)
                .SetSmallIcon(icon)
                .SetContentTitle(message)
                .SetContentText(title)
                .SetStyle(bigTextStyle)
                .SetWhen(Java.Lang.JavaSystem.CurrentTimeMillis())
                .SetAutoCancel(true)
                .Build();

            // A missing "id" extra gives 0. Posting with an id that is already shown replaces that
            // notification instead of adding a second one.
            notificationManager.Notify(notificationId, notification);
        }
    }
}
