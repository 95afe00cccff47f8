using Android.App;
using Firebase.Iid;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.Base.AndroidUI.PushNotifications
{
    /// <summary>
    /// Assign, track and fetch the firebase InstanceID token for the device
    /// Provides a look up for fetching the firebase device token. And, tries to use the stored setting to prevent calling the blacklisted service.
    /// </summary>
    [Service]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        /// <summary>
        /// Update the stored device token with a previously fetched Instance Id freshened by OnTokenRefresh()
        /// </summary>
        public override void OnTokenRefresh()
        {
            // The null-conditional guards against Instance being null, so no token is stored in
            // that case.
            var refreshedToken = FirebaseInstanceId.Instance?.Token;
            if (!string.IsNullOrEmpty(refreshedToken))
            {
                Serilog.Log.Verbose("Refreshed token received");
                // Stored in settings so the token survives restarts; the live metadata is also
                // updated when it is already loaded.
                Settings.DeviceToken = refreshedToken;
                if (SystemPortable.Models.AppMetaData.Current != null)
                    SystemPortable.Models.AppMetaData.Current.DeviceToken = refreshedToken;
            }
        }
    }
}
