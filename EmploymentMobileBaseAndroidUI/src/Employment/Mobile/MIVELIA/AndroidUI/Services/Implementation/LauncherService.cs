/*
 * Starts Android screens and outside apps for shared code. Every call resolves the top-most view
 * service and launches intents from its form context, or from its view when there is no form
 * context. External URIs are routed by scheme: "tel" opens the dialer, "mailto" becomes a send
 * intent for mail apps, and anything else becomes a view intent. LaunchScreen maps a name to an
 * activity type and passes the data as string extras. LaunchAnotherApp treats the URI host as a
 * package name and falls back to the store page when nothing can handle the URI.
 */
namespace Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Net;
    using Android.Provider;
    using Android.Widget;
    using Employment.Mobile.Base.AndroidUI;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.Base.Portable.Services.Interface;
    using Serilog;
    using Uri = Android.Net.Uri;

    public class LauncherService : ILauncherService
    {
        protected ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();

        /// <summary>
        /// Re-evaluated on every access. The cast throws if the context is not an Activity, and the
        /// result is null when neither source is set.
        /// </summary>
        protected Activity Activity => (Activity)(_topMostViewService?.FormContext ?? _topMostViewService?.view);

        public void DisplayToast(string content)
        {
            // Shows a short toast on the current top-most activity.
            Toast.MakeText(Activity, content, ToastLength.Short)?.Show();
        }

        public void LaunchExternal(System.Uri uri)
        {
            if (uri.Scheme == "tel")
            {
                // ActionDial only fills the number into the dialer; it does not place the call.
                var intent = new Intent(Intent.ActionDial, Uri.Parse(uri.ToString()));
                StartActivityWithChooser(intent);
            }
            else if (uri.Scheme == "mailto")
            {
                StartActivityWithChooser(CreateMailIntent(uri.ToString()));
            }
            else
            {
                var intent = new Intent(Intent.ActionView, Uri.Parse(uri.ToString()));
                StartActivityWithChooser(intent);
            }
        }

        private static Intent CreateMailIntent(string url)
        {
            var mailTo = MailTo.Parse(url);
            var intentMail = new Intent(Intent.ActionSend);
            // The message/rfc822 type narrows the handlers to mail apps.
            intentMail.SetType("message/rfc822");

            // Empty or missing fields are left out of the intent entirely.
            if (!string.IsNullOrEmpty(mailTo.To))
            {
                // ExtraEmail expects an array of addresses, so the single To value is wrapped in
                // one. Cc is put in as a plain string.
                intentMail.PutExtra(Intent.ExtraEmail, new[] { mailTo.To });
            }

            if (!string.IsNullOrEmpty(mailTo.Cc))
            {
                intentMail.PutExtra(Intent.ExtraCc, mailTo.Cc);
            }

            if (!string.IsNullOrEmpty(mailTo.Subject))
            {
                intentMail.PutExtra(Intent.ExtraSubject, mailTo.Subject);
            }

            if (!string.IsNullOrEmpty(mailTo.Body))
            {
                intentMail.PutExtra(Intent.ExtraText, mailTo.Body);
            }

            return intentMail;
        }

        public void StartActivityWithChooser(Intent intent, string title = "Open with")
        {
            // Does nothing when there is no current activity or no intent.
            if (Activity != null && intent != null)
            {
                // If an app resolves the intent, it is started directly; otherwise a chooser is
                // shown with the given title.
                if (intent.ResolveActivity(Activity.PackageManager) != null)
                {
                    Activity.StartActivity(intent);
                }
                else
                {
                    Activity.StartActivity(Intent.CreateChooser(intent, title));
                }
            }
        }

        /// <summary>
        /// Launch native view
        /// </summary>
        /// <param name="title">Form name</param>
        /// <param name="name">Android Form Class Name</param>
        /// <param name="data">Form data</param>
        /// <param name="reuseScreen">Reuse Screen</param>
        public void LaunchScreen(string title, string name, Dictionary<string, string> data, bool reuseScreen = false)
        {
            // The lookup goes through the base library name first, then the raw name; "WebView"
            // always maps to WebViewActivity. An assembly-qualified name skips the base library
            // lookup, whose template would make it an invalid type name (.NET throws on those).
            string viewType = NavigationExtension.GetViewTypeFromBaseLibrary(name);
            Type type = name == "WebView" ? typeof(WebViewActivity) : name.Contains(",") ? null : Type.GetType(viewType);
            if (type == null)
            {
                // Falls back to the raw name as given; this is the path that resolves
                // assembly-qualified names.
                type = Type.GetType(name);
            }

            if (type == null)
            {
                // An unknown name is logged and shown in a toast, and no navigation happens.
                Log.Verbose("NavigationExtension.StartInternalView: " + name + " doesn't exist");
                DisplayToast(name + "doesn't exist");
                return;
            }

            Intent navigationIntent = new Intent(Activity, type);

            // data must not be null, because foreach over a null dictionary throws. Each pair
            // becomes a string extra.
            foreach (var d in data)
            {
                navigationIntent.PutExtra(d.Key, d.Value);
            }

            // "LinkTitle" is written after the data pairs, so it replaces any data entry that uses
            // the same key.
            navigationIntent.PutExtra("LinkTitle", title);

            if (reuseScreen)
            {
                // ReorderToFront brings an existing instance of the activity forward instead of
                // stacking a new one.
                navigationIntent.AddFlags(ActivityFlags.ReorderToFront);
            }

            Activity.StartActivity(navigationIntent);
        }

        public void LaunchWebView(string title, System.Uri uri)
        {
            Intent navigationIntent = new Intent(Activity, typeof(WebViewActivity));
            navigationIntent.PutExtra("LinkTitle", title);
            // The URI is passed as its string form under "LinkData".
            navigationIntent.PutExtra("LinkData", uri.ToString());

            Activity.StartActivity(navigationIntent);
        }

        public void LaunchInAppBrowser(System.Uri uri)
        {
            // Delegates to LaunchExternal, so the URI goes through the same scheme routing as any
            // external link.
            LaunchExternal(uri);
        }

        public void LaunchAnotherApp(System.Uri uri)
        {
            // The URI host is used as the package name to look up.
            string host = uri.Host;
            var className = Activity.PackageManager?.GetLaunchIntentForPackage(host);
            // When the package has no launch intent, the user is sent to the store page instead.
            if (className == null)
            {
                DirectToGooglePlay(uri);
                return;
            }

            // Second check: some installed activity must accept a view intent for this exact URI.
            var isAppInstalled = CheckAppCanHandleFilter(Activity, uri);
            if (!isAppInstalled)
            {
                DirectToGooglePlay(uri);
                return;
            }

            var intent = new Intent(Intent.ActionView, Uri.Parse(uri.ToString()));
            // NewTask starts the other app in its own task.
            intent.AddFlags(ActivityFlags.NewTask);
            Activity.StartActivity(intent);
        }

        private void DirectToGooglePlay(System.Uri uri)
        {
            Intent intent = new Intent(Intent.ActionView);
            // The store listing uses the package name that AppLaunchHelper derives from the host.
            var productionPackageName = AppLaunchHelper.ProductionPackageName(uri.Host);
            var googlePlayAddress = "https://play.google.com/store/apps/details?id=" + productionPackageName;
            intent.SetData(Uri.Parse(googlePlayAddress));
            Log.Verbose("NavigationExtension.DirectToGooglePlay: StartAnotherApp. app not installed go to GooglePlay '" + googlePlayAddress + "'");
            Activity.StartActivity(intent);
        }

        private static bool CheckAppCanHandleFilter(Context context, System.Uri uri)
        {
            Intent testIntent = new Intent(Intent.ActionView);
            testIntent.SetData(Uri.Parse(uri.ToString()));
            var list = context.PackageManager?.QueryIntentActivities(testIntent, PackageInfoFlags.Signatures);
            // A null package manager and an empty result both count as no handler.
            if (list == null || list.Count == 0)
            {
                Log.Verbose("NavigationExtension.checkAppCanHandleFilter: No Activities can handle intent");
                return false;
            }

            Log.Verbose("NavigationExtension.checkAppCanHandleFilter: There are at least one activity which can handle intent");

            return true;
        }

        public void GoBack()
        {
            // Closes the top-most activity; does nothing when there is none.
            Activity?.Finish();
        }
    }
}
