/*
 * Receives Firebase data messages and turns them into a system notification. A tap opens a web
 * address, a notification detail screen or a named screen. HandleMessage drops a message unless
 * its device id matches the one stored on the device and it has both title and body text; it then
 * picks the target from the urlToOpen, message and screenToAction fields. GetPendingIntent
 * resolves the target type, flattens nested values with ManageActionData and ManageUrlToOpen, and
 * wraps a splash-screen intent in a task stack under the home screen. The splash and home activity
 * types are read by name from shared preferences.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Employment.Mobile.Base.AndroidUI.NotificationDetails;
using Employment.Mobile.SystemPortable;
using Firebase.Messaging;
using Android.Net;
using Android.Support.V4.App;
using Android.Preferences;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI.PushNotifications
{
    [Service]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        /// <summary>
        /// Channel id used by both notification builders; on Android 8 and later a notification
        /// posts only to a channel that exists.
        /// </summary>
        public readonly string General_Channel = "employment.mobile.base.general";
        /// <summary>
        /// Request code and notification id for SendNotification; HandleMessage posts under 1101
        /// instead.
        /// </summary>
        private static readonly int NOTIFICATION_ID = 100;

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Verbose($"{nameof(MyFirebaseMessagingService)}.{nameof(OnMessageReceived)}, From: {message.From}");

            HandleMessage(message);
        }

        /// <summary>
        /// Shows the notification block's body under a fixed title and copies every data pair as an
        /// extra onto the splash-screen intent. ClearTop closes any activities above an existing
        /// splash instance, and OneShot lets the pending intent fire only once.
        /// </summary>
        void SendNotification(RemoteMessage message)
        {
            var messageBody = message.GetNotification()?.Body;

            Log.Verbose($"{nameof(MyFirebaseMessagingService)}.{nameof(SendNotification)}: Notification message body: {messageBody}");

            var intentData = message.Data;

            var activityType = GetSplashScreenActivity();

            var intent = new Intent(this, activityType);
            intent.AddFlags(ActivityFlags.ClearTop);

            foreach (var data in intentData.Keys)
            {
                intent.PutExtra(data, intentData[data]);
            }

            var pendingIntent = PendingIntent.GetActivity(this, NOTIFICATION_ID /* Request code */, intent, PendingIntentFlags.OneShot);

            var appIconResourceId = GetAppIcon();

            var notificationBuilder = new NotificationCompat.Builder(this, General_Channel)
                .SetSmallIcon(appIconResourceId)
                .SetContentTitle("FCM Message")
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManagerCompat.From(this);
            notificationManager.Notify(NOTIFICATION_ID /* ID of notification */, notificationBuilder.Build());
        }

        /// <summary>
        /// Handles the message on the device when it is received.
        /// </summary>
        private void HandleMessage(RemoteMessage remoteMessage)
        {
            // A message without a data map is ignored.
            if (remoteMessage?.Data == null)
            {
                return;
            }

            var intent = remoteMessage.Data;

            // Every rejection comes back as 0, so the single check below covers a missing id, an
            // unset stored id and a mismatch.
            var deviceId = ExtractAndCheckDeviceId(intent);

            if (deviceId <= 0)
            {
                return;
            }

            var adwDescription = intent.ContainsKey("adwDescription") ? intent["adwDescription"] : string.Empty;
            var messageToDisplay = intent.ContainsKey("messageToDisplay") ? intent["messageToDisplay"] : string.Empty;
            var screenParams = intent.ContainsKey("screenActionParameters") ? intent["screenActionParameters"] : string.Empty;
            var messageType = intent.ContainsKey("messageType") ? intent["messageType"] : string.Empty;
            var message = intent.ContainsKey("message") ? intent["message"] : string.Empty;
            var intentScreenToOpen = intent.ContainsKey("screenToAction") ? intent["screenToAction"] : string.Empty;
            var buttonText = intent.ContainsKey("buttonText") ? intent["buttonText"] : string.Empty;
            // Is true only when the key exists and its value parses as true, for example "true" or
            // "True". Anything else, "yes" included, counts as false.
            var unauthenticatedDetailMessage = intent.ContainsKey("unauthenticatedDetailMessage") && bool.TryParse(intent["unauthenticatedDetailMessage"], out var value) && value;

            Log.Verbose($"{nameof(MyFirebaseMessagingService)}.{nameof(HandleMessage)}: adwDescription:{adwDescription}, messageToDisplay:{messageToDisplay}, screenParams:{screenParams}, messageType:{messageType}, message:{message}, screenToOpen:{intentScreenToOpen}, buttonText:{buttonText}");

            // The payload holds the device id as invariant-culture text plus the raw fields; the
            // branches below add routing keys to it.
            var payLoad = JsonHandler.BuildPayload(deviceId.ToString(CultureInfo.InvariantCulture), messageType, message, adwDescription, messageToDisplay, buttonText);

            // adwDescription becomes the notification title and messageToDisplay its text, so both
            // must be present. Without them the message stops here and the built payload goes
            // unused.
            if (string.IsNullOrEmpty(adwDescription) || string.IsNullOrEmpty(messageToDisplay))
            {
                Log.Information($"{nameof(MyFirebaseMessagingService)}.{nameof(HandleMessage)}: Invalid notification parameters : adwDescription='{adwDescription}'{Environment.NewLine}" +
                                $" messageType='{messageType}{Environment.NewLine}" +
                                $" message='{message}'{Environment.NewLine}" +
                                 $" messageToDisplayObject='{messageToDisplay}'");
                return;
            }

            // Non-null only when urlToOpen is present and still not blank after one trailing slash
            // is removed.
            var uRLToOpen = ExtractUrlToOpen(intent);

            PendingIntent pendingIntent = null;

            if (uRLToOpen != null)
            {
                // Stores the parsed address, so any trailing slash is already gone.
                payLoad.Add("urlToOpen", uRLToOpen.ToString());

                // Without detail text, a tap opens the address in whatever app handles
                // ACTION_VIEW. With detail text, a detail activity opens instead, and the
                // unauthenticated one only when the flag is set.
                if (string.IsNullOrWhiteSpace(message))
                {
                    var uriIntent = new Intent(Intent.ActionView, uRLToOpen);
                    pendingIntent = PendingIntent.GetActivity(BaseContext, 0, uriIntent, 0);
                }
                else if (unauthenticatedDetailMessage && !string.IsNullOrWhiteSpace(message))
                {
                    pendingIntent = GetPendingIntent(typeof(BaseNotificationDetailsActivity).AssemblyQualifiedName, payLoad);
                }
                else if (!string.IsNullOrWhiteSpace(message))
                {
                    pendingIntent = GetPendingIntent(typeof(AuthenticatedBaseNotificationDetailsActivity).AssemblyQualifiedName, payLoad);
                }

                Log.Verbose($"{nameof(MyFirebaseMessagingService)}.{nameof(HandleMessage)}: Opening via URL, urlToOpen:{uRLToOpen}");
            }
            else
            {
                // Without an address, the target comes from screenToAction, and its parameters
                // travel in the payload.
                payLoad.Add("screenToAction", intentScreenToOpen);

                if (!string.IsNullOrWhiteSpace(screenParams))
                {
                    payLoad.Add("screenActionParameters", screenParams);
                }

                // With detail text, the same choice between detail activities applies as in the
                // address branch.
                if (unauthenticatedDetailMessage && !string.IsNullOrWhiteSpace(message))
                {
                    pendingIntent = GetPendingIntent(typeof(BaseNotificationDetailsActivity).AssemblyQualifiedName, payLoad);
                }
                else if (!string.IsNullOrWhiteSpace(message))
                {
                    pendingIntent = GetPendingIntent(typeof(AuthenticatedBaseNotificationDetailsActivity).AssemblyQualifiedName, payLoad);
                }
                else
                {
                    // Without detail text, the screen parameters become the intent's own values.
                    // LaunchedFromPushNotification is set to "True" so that GetPendingIntent
                    // records the target type under screenToAction.
                    var payLoadParameters = (Dictionary<string, string>)null;
                    if (!string.IsNullOrWhiteSpace(screenParams))
                    {
                        payLoadParameters = HtmlHelper.ParseQueryString(screenParams);
                    }
                    if (payLoadParameters == null)
                    {
                        payLoadParameters = new Dictionary<string, string>();
                    }
                    payLoadParameters.Add("LaunchedFromPushNotification", true.ToString());
                    // intentScreenToOpen is used as a type name. If GetPendingIntent cannot
                    // resolve it, it returns null and the notification has no tap action.
                    pendingIntent = GetPendingIntent(intentScreenToOpen, payLoadParameters);
                }
            }

            Log.Verbose($"{nameof(MyFirebaseMessagingService)}.{nameof(HandleMessage)}: Notifying notification of message");

            var appIconResourceId = GetAppIcon();

            // Builds without a channel in the constructor; SetChannelId below supplies the same
            // channel.
            var notificationBuilder = new NotificationCompat.Builder(this)
                .SetAutoCancel(true)
                .SetSmallIcon(appIconResourceId)
                .SetContentIntent(pendingIntent)
                .SetContentText(messageToDisplay)
                .SetContentTitle(adwDescription)
                .SetChannelId(General_Channel);

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);

            // Uses a fixed id of 1101, so each new message replaces the notification of the
            // previous one rather than adding another.
            notificationManager.Notify(1101, notificationBuilder.Build());
        }

        /// <summary>
        /// Returns null when the type name cannot be resolved. Parameters with a non-blank
        /// "message" are flattened and serialized as JSON; any others are flattened and encoded as
        /// a query string. Either string goes into the LinkData extra, while LinkName carries the
        /// target's assembly-qualified name.
        /// </summary>
        private PendingIntent GetPendingIntent(string typeName, Dictionary<string, string> queryParameters)
        {
            var type = System.Type.GetType(typeName);

            if (type == null)
            {
                Log.Error($"{nameof(MyFirebaseMessagingService)}.{nameof(GetPendingIntent)}: Class not found " + typeName
                    + ", could not be loaded from the package.");
                return null;
            }

            var payLoad = (string)null;

            if (queryParameters != null)
            {
                // When "message" is missing, TryGetValue leaves null, so the JSON path is skipped.
                queryParameters.TryGetValue("message", out var message);

                if (!string.IsNullOrWhiteSpace(message))
                {
                    queryParameters = ManageActionData(queryParameters);
                    queryParameters = ManageUrlToOpen(queryParameters);

                    payLoad = JsonHandler.ToString(queryParameters);
                }

                // Only parameters built for a named screen carry this flag, and "True" parses back
                // to true. Dictionary.Add throws if the parsed screen parameters already held a
                // screenToAction key.
                if (queryParameters.ContainsKey("LaunchedFromPushNotification"))
                {
                    if (queryParameters.TryGetValue("LaunchedFromPushNotification", out var value) && bool.TryParse(value, out var launchFromPush) && launchFromPush)
                    {
                        queryParameters.Add("screenToAction", type.AssemblyQualifiedName);
                    }
                }
            }

            var splashActivityType = GetSplashScreenActivity();

            var uiIntent = new Intent(this, splashActivityType);
            uiIntent.PutExtra(Constants.LinkName, type.AssemblyQualifiedName);

            // Setting queryParameters to null after encoding makes AddExtrasToIntent write the
            // single LinkData string rather than one extra per key.
            if (string.IsNullOrWhiteSpace(payLoad) && queryParameters != null)
            {
                queryParameters = ManageActionData(queryParameters);
                queryParameters = ManageUrlToOpen(queryParameters);

                payLoad = HtmlHelper.ConvertDictionaryToQueryString(queryParameters);
                queryParameters = null;
            }

            uiIntent = AddExtrasToIntent(uiIntent, queryParameters, payLoad);

            // The home activity, with its declared parents, goes beneath the splash intent, so
            // Back from the launched splash activity returns to home. Request code 0 with
            // UpdateCurrent means a later notification whose intents differ only in extras reuses
            // this pending intent and overwrites its extras.
            var taskStackBuilder = Android.Support.V4.App.TaskStackBuilder.Create(this);
            var homeScreenActivity = GetHomeScreenActivity();
            taskStackBuilder.AddNextIntentWithParentStack(new Intent(BaseContext, homeScreenActivity));
            taskStackBuilder.AddNextIntent(uiIntent);
            return taskStackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);
        }

        /// <summary>
        /// Moves each pair that ParseQueryString yields from screenActionParameters up into the
        /// dictionary, then removes the original key. The same dictionary is changed and returned,
        /// and a parsed key that already exists makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> ManageActionData(Dictionary<string, string> queryParameters)
        {
            queryParameters.TryGetValue("screenActionParameters", out var screenActionParameters);

            if (screenActionParameters == null)
            {
                return queryParameters;
            }

            foreach (var keyValuePair in Portable.HtmlHelper.ParseQueryString(screenActionParameters))
            {
                queryParameters.Add(keyValuePair.Key, keyValuePair.Value);
            }

            queryParameters.Remove("screenActionParameters");

            return queryParameters;
        }

        /// <summary>
        /// Acts only on a urlToOpen that contains both '?' and '='. Take "page?a=1&amp;b=2":
        /// "page?" becomes AbsoluteUrl and "a=1&amp;b=2" is parsed into pairs. Those pairs plus
        /// AbsoluteUrl are serialized to JSON, which replaces urlToOpen, and
        /// ConvertUrlValuesFromJson is set to "True" to mark the change. In every other case the
        /// dictionary comes back unchanged.
        /// </summary>
        private Dictionary<string, string> ManageUrlToOpen(Dictionary<string, string> payLoad)
        {
            if (!payLoad.ContainsKey("urlToOpen"))
            {
                return payLoad;
            }

            payLoad.TryGetValue("urlToOpen", out var urlToOpen);

            if (string.IsNullOrWhiteSpace(urlToOpen))
            {
                return payLoad;
            }

            if (!urlToOpen.Contains("?") || !urlToOpen.Contains("="))
            {
                return payLoad;
            }

            var url = urlToOpen.Split('?');

            var urlParameters = HtmlHelper.ParseQueryString(url[1]);

            urlParameters.Add("AbsoluteUrl", url[0] + "?");

            var newUrlToOpenPayLoad = JsonHandler.ToString(urlParameters);

            payLoad.Remove("urlToOpen");

            payLoad.Add("urlToOpen", newUrlToOpenPayLoad);

            payLoad.Add("ConvertUrlValuesFromJson", true.ToString());

            return payLoad;
        }

        /// <summary>
        /// A non-blank payload wins: only LinkData is written and the pairs are ignored. Otherwise
        /// each pair becomes its own string extra.
        /// </summary>
        private Intent AddExtrasToIntent(Intent uiIntent, IReadOnlyCollection<KeyValuePair<string, string>> queryParameters, string payLoad = null)
        {
            if (!string.IsNullOrWhiteSpace(payLoad))
            {
                uiIntent.PutExtra(Constants.LinkData, payLoad);
                return uiIntent;
            }

            if (queryParameters != null && queryParameters.Any())
            {
                foreach (var keyValuePair in queryParameters)
                {
                    uiIntent.PutExtra(keyValuePair.Key, keyValuePair.Value);
                }
            }

            return uiIntent;
        }

        /// <summary>
        /// Reads a type name stored under SplashActivityAssemblyName in the default shared
        /// preferences. Returns null when that value is unset, and Type.GetType also returns null
        /// for a name it cannot load.
        /// </summary>
        private Type GetSplashScreenActivity()
        {
            var appReferencingAssemblyName = PreferenceManager.GetDefaultSharedPreferences(this).GetString("SplashActivityAssemblyName", string.Empty);

            if (string.IsNullOrEmpty(appReferencingAssemblyName))
            {
                return null;
            }

            var splashActivityResolverType = Type.GetType(appReferencingAssemblyName);
            return splashActivityResolverType;
        }

        /// <summary>
        /// Same lookup as the splash screen, using the HomeActivityTypeName preference.
        /// </summary>
        private Type GetHomeScreenActivity()
        {
            var homeActivityAssemblyName = PreferenceManager.GetDefaultSharedPreferences(this).GetString("HomeActivityTypeName", string.Empty);

            if (string.IsNullOrEmpty(homeActivityAssemblyName))
            {
                return null;
            }

            var homeActivityResolverType = Type.GetType(homeActivityAssemblyName);
            return homeActivityResolverType;
        }

        /// <summary>
        /// Builds a drawable name from the app label by turning spaces into underscores,
        /// lower-casing and adding a suffix, so a label "My App" looks up
        /// "my_app_notification_icon". GetIdentifier returns 0 when no such drawable exists.
        /// </summary>
        private int GetAppIcon()
        {
            var appInfo = PackageManager.GetApplicationInfo(PackageName, 0);
            var appName = PackageManager.GetApplicationLabel(appInfo).Replace(' ', '_');

            var iconResourceName = $"{appName}_notification_icon".ToLower();
            return Resources.GetIdentifier(iconResourceName, "drawable", Application.Context.PackageName);
        }

        /// <summary>
        /// A missing or blank urlToOpen gives null. One trailing slash is removed, so "a/b/"
        /// becomes "a/b", while "/" alone becomes empty and also gives null.
        /// </summary>
        public Android.Net.Uri ExtractUrlToOpen(IDictionary<string, string> intent)
        {
            var urlNameToOpen = intent.ContainsKey("urlToOpen") ? intent["urlToOpen"] : string.Empty;

            if (string.IsNullOrWhiteSpace(urlNameToOpen))
            {
                return null;
            }

            if (urlNameToOpen.EndsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                urlNameToOpen = urlNameToOpen.Remove(urlNameToOpen.Length - 1);
            }

            Log.Information($"{nameof(MyFirebaseMessagingService)}.{nameof(ExtractUrlToOpen)}: urlNameToOpen: {urlNameToOpen}");

            if (string.IsNullOrWhiteSpace(urlNameToOpen))
            {
                return null;
            }

            return Android.Net.Uri.Parse(urlNameToOpen);
        }

        /// <summary>
        /// A missing deviceId counts as "0", and a value that is not a number makes long.Parse
        /// throw. The id is returned only when it is nonzero and equals a nonzero stored DeviceId.
        /// In every other case, such as 42 against a stored 0, the method logs and returns 0.
        /// </summary>
        public long ExtractAndCheckDeviceId(IDictionary<string, string> data)
        {
            var currentDeviceId = Portable.Helpers.Settings.DeviceId;

            var deviceId = long.Parse(data.ContainsKey("deviceId") ? data["deviceId"] : "0");

            if (deviceId == 0 || currentDeviceId == 0 || deviceId != currentDeviceId)
            {
                Log.Information($"{nameof(MyFirebaseMessagingService)}.{nameof(ExtractAndCheckDeviceId)}: Invalid notification parameters deviceId from notification:{deviceId}, from prefs:{currentDeviceId}");
                return 0;
            }

            return deviceId;
        }
    }
}
