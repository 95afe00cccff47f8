using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Thin wrappers over Plugin.Settings key/value storage, read and written on every access with
    /// no caching.
    /// </summary>
    public static class Settings
    {
        private const string SettingsKey = "settings_key";
        //key for last selected index of Internship tabs
        public const string InternshipTabSelectedIndexKey = "internship_tabselectedindex";
        //key for the app version the local databases were last seeded for
        private const string InstalledAppVersionKey = "installed_app_version";
        /// <summary>
        /// A missing GeneralSettings value reads as an empty string, not null.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        private static ISettings AppSettings { get { return CrossSettings.Current; } }

        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

        //default value is indexed to first index which is index 0
        public static int InternshipTabSelectedIndex
        {
            get
            {
                // Tab index defaults to 0, the first tab, when never saved.
                return AppSettings.GetValueOrDefault(InternshipTabSelectedIndexKey, 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(InternshipTabSelectedIndexKey, value);
            }
        }

        /// <summary>
        /// Empty until SeedDB records a version, so a first start always seeds.
        /// </summary>
        public static string InstalledAppVersion
        {
            get
            {
                return AppSettings.GetValueOrDefault(InstalledAppVersionKey, string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(InstalledAppVersionKey, value);
            }
        }
    }
}
