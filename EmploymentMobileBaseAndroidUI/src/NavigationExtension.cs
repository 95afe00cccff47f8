/*
 * Navigation helpers for activities. Two obsolete wrappers forward to INavigationService and
 * LauncherService resolved from IoC. GetRedirectView works out which view and data an activity was
 * started for. GetViewTypeFromBaseLibrary builds an activity type name next to
 * NavigationExtension.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Net;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI
{
    public static class NavigationExtension
    {
        [Obsolete("Use NavigationService instead")]
        public static void StartView(this Context context, LinkItem linkItem)
        {
            IoC.ServiceFactory.Resolve<INavigationService>().StartView(linkItem);
        }

        [Obsolete("Use ActivityService.StartActivityWithChooser")]
        public static void StartActivityWithChooser(this Context context, Intent intent, string title = "Open with")
        {
            IoC.ServiceFactory.Resolve<LauncherService>().StartActivityWithChooser(intent, title);
        }

        /// <summary>
        /// Get name of the view that is passed in the message data/link.
        /// </summary>
        public static LinkItem GetRedirectView(this Activity context, string homeViewName)
        {
            string linkName = string.Empty;
            string linkData = string.Empty;
            Intent intent = context.Intent;
            // The LinkName extra takes priority over the intent's data URI; a missing LinkData
            // extra leaves Data null.
            if (!string.IsNullOrEmpty(intent.GetStringExtra("LinkName")))
            {
                linkName = intent.GetStringExtra("LinkName");
                linkData = intent.GetStringExtra("LinkData");
                Log.Verbose($"NavigationExtension.GetRedirectView: Intent[LinkName]={linkName}, Intent[LinkData]={linkData}");
            }
            else if (intent.Data != null)
            {
                // Example: a URI whose path ends in /Jobs with query id=5 gives Name Jobs and Data
                // id=5.
                Android.Net.Uri uri = intent.Data;
                linkName = uri.LastPathSegment;
                linkData = uri.Query;
                Log.Verbose($"NavigationExtension.GetRedirectView: Intent.Data.LastPathSegment={linkName}, Intent.Data.Query={linkData}");
            }

            // When neither source gives a name, including a URI with no path, the home view is
            // used with empty data.
            if (string.IsNullOrEmpty(linkName))
            {
                linkName = homeViewName;
                linkData = string.Empty;
            }

            LinkItem item = new LinkItem();
            item.Name = linkName;
            item.Data = linkData;

            Log.Verbose($"NavigationExtension.GetRedirectView: linkName={linkName}, linkData={linkData}");
            return item;
        }

        public static string GetViewTypeFromBaseLibrary(string viewName)
        {
            // Example: for viewName Home, the assembly-qualified name of NavigationExtension
            // becomes the name of a HomeActivity type in the same namespace and assembly; the
            // result is text only, and whether such a type exists is not checked.
            string key = typeof(NavigationExtension).AssemblyQualifiedName.Replace("NavigationExtension", "{0}Activity");
            return string.Format(key, viewName);
        }
    }
}
