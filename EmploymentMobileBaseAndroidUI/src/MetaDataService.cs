using Android.Content;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.SystemPortable.Models;
using System;
using System.Linq;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// The meta data service.
    /// </summary>
    public static class MetaDataService
    {
        /// <summary>
        /// meta data
        /// </summary>
        private static AppMetaData appMetaData;

        /// <summary>
        /// Provides the meta data of the application, cached after the first call
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="isProduction">Whether the application runs against production.</param>
        /// <param name="env">The environment name used when not in production.</param>
        /// <param name="bypass">Whether the myGov login is bypassed.</param>
        /// <returns>Actual <see cref="AppMetaData"/> for an application</returns>
        public static AppMetaData GetAppMetaData(Context context, bool isProduction = true, string env = "", bool bypass = false)
        {
            // Cache meta data in-memory
            if (appMetaData != null)
            {
                // Later calls return this first result and ignore their arguments, including a
                // different context, isProduction, env or bypass.
                return appMetaData;
            }

            var appInfo = GetApplicationInfo(context);
            var md = appInfo.ApplicationInfo;
            // Authority of the support-library FileProvider declared in the manifest;
            // FileAuthority stays empty when no such provider is declared.
            var provider = appInfo.Providers?.FirstOrDefault(p => p.Name.Equals("android.support.v4.content.FileProvider"));

            appMetaData = new AppMetaData
            {
                OS = ClientOperatingSystem.Android,
                OSVersion = Build.VERSION.Release,
                Device = Build.Manufacturer + " " + Build.Model,
                AppId = appInfo.PackageName,
                ApplicationVersion = appInfo.VersionName,
                ReleaseVersion = $"{appInfo.VersionCode}",
                IsProduction = isProduction,
                AppName = md.MetaData.ContainsKey("AppName") ? md.MetaData.GetString("AppName") : string.Empty,
                FileAuthority = provider?.Authority ?? string.Empty,
                BypassMyGov = bypass
            };

            // Set after the initializer because it needs AppName; for example, AppName "Foo" gives
            // "/Content/Foo".
            appMetaData.BaseFilePath = "/Content/" + appMetaData.AppName;

            if (!isProduction)
            {
                // Outside production the caller's env is stored first, and the base URI is then
                // derived by GetBaseServiceUri.
                appMetaData.EnvironmentName = env;
                appMetaData.BaseServiceUri = appMetaData.GetBaseServiceUri();
            }
            else
            {
                // In production the base URI comes from the manifest meta-data "BaseServiceUri",
                // and the environment name is derived back from it. If the URL yields an
                // environment name, IsProduction is turned off even though the caller passed true.
                appMetaData.BaseServiceUri = md.MetaData.ContainsKey("BaseServiceUri") ? md.MetaData.GetString("BaseServiceUri") : string.Empty;
                appMetaData.EnvironmentName = appMetaData.GetEnvironmentNameByUrl();

                // Assume you are serving one environment
                appMetaData.IsProduction = string.IsNullOrWhiteSpace(appMetaData.EnvironmentName);
            }

            return appMetaData;
        }

        /// <summary>
        /// Gets the package information including meta data and providers.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>PackageInfo.</returns>
        private static PackageInfo GetApplicationInfo(Context context)
        {
            var info = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MetaData | PackageInfoFlags.Providers);
            return info;
        }
    }
}
