using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Employment.Mobile.Base.Portable.Helpers
{
    /// <summary>
    /// Base settings kept in Plugin.Settings key/value storage, read and written on every access:
    /// the offline flag, the push registration token and the device id the back end returned.
    /// </summary>
    public static class Settings
    {
        private const string OfflineKey = "offline_key";
        private const string DeviceTokenKey = "device_token_key";
        private const string DeviceIdKey = "device_id_key";

        private static ISettings AppSettings { get { return CrossSettings.Current; } }

        public static bool Offline
        {
            get { return AppSettings.GetValueOrDefault(OfflineKey, false); }
            set { AppSettings.AddOrUpdateValue(OfflineKey, value); }
        }

        public static string DeviceToken
        {
            get { return AppSettings.GetValueOrDefault(DeviceTokenKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(DeviceTokenKey, value); }
        }

        public static long DeviceId
        {
            get { return AppSettings.GetValueOrDefault(DeviceIdKey, 0L); }
            set { AppSettings.AddOrUpdateValue(DeviceIdKey, value); }
        }
    }
}
