/*
 * String keys for system settings. The const values, not the field names, are the stored keys.
 */
namespace Employment.Mobile.Base.Portable
{
    public static class SystemSettingsKey
    {
        /// <summary>
        /// Because these are const, their values are compiled into every assembly that uses them. A
        /// changed value only takes effect after those assemblies are rebuilt.
        /// </summary>
        public const string File_LastCheckTime = "FileLastCheckTime";
        public const string MenuDataUpdatedDate = "MenuDataUpdatedDate";
        public const string AppMenu_LastUpdatedOn = "AppMenuLastUpdatedOn";
        public const string User_TimeZone = "UserTimeZone";
        public const string User_UniqueId = "UserUniqueId";
        public const string User_AccountName = "UserAccountName";
        public const string User_RememberAccount = "UserRememberAccount";
        public const string Cms_Image_Url = "CmsImageUrl";
        public const string MenuVersion = "MenuVersion";

        //Global settings for application, this define a consistent key.
        public const string EnableCrashes = "EnableCrashes";
        //Key to turn off/on rating app.
        public const string EnableAppStoreRatingPrompt = "EnableAppStoreRatingPrompt";
        /// <summary>
        /// The App Store and Google Play rating prompts use separate keys.
        /// </summary>
        public const string EnableGooglePlayRatingPrompt = "EnableGooglePlayRatingPrompt";

        /// <summary>
        /// The field name and the key text differ: the stored key adds the prefix "Has".
        /// </summary>
        public const string UpdatedEncryptionFromGCMToHMAC = "HasUpdatedEncryptionFromGCMToHMAC";

        public const string JobActiveUrl = "JobActiveUrl";

        public const string DateTimeOffset = "DateTimeOffset";
        /// <summary>
        /// The field name and the key text differ: the stored key is "AppAnimationsEnabled", and
        /// likewise AppLaunchCount is stored as "NumberOfAppLaunches".
        /// </summary>
        public const string AnimationsEnabled = "AppAnimationsEnabled";

        // Total application launch count.
        public const string AppLaunchCount = "NumberOfAppLaunches";
    }
}
