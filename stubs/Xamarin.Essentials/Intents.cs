// The platform half of Xamarin.Essentials for the Android host stand-in: Launcher and Share hand an
// intent to the stand-in device (which records what no app activity handles as external), and
// Connectivity reads the device's network state.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Uri = System.Uri;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>Opens the URI when the device has an app for it (ACTION_VIEW); false otherwise.</summary>
        public static Task<bool> TryOpenAsync(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            var context = Application.Context;
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString)).SetFlags(ActivityFlags.NewTask);
            if (intent.ResolveActivity(context.PackageManager) == null) return Task.FromResult(false);
            context.StartActivity(intent);
            return Task.FromResult(true);
        }
    }

    public abstract class ShareRequestBase
    {
        protected ShareRequestBase() { }
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public ShareTextRequest() { }
        public string Text { get; set; }
    }

    public static class Share
    {
        /// <summary>Offers the text to the device's other apps: a chooser around ACTION_SEND text/plain.</summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (string.IsNullOrEmpty(request?.Text)) throw new ArgumentException("No text to share.", nameof(request));
            var send = new Intent(Intent.ActionSend).SetType("text/plain").PutExtra(Intent.ExtraText, request.Text);
            var chooser = Intent.CreateChooser(send, request.Title ?? string.Empty).SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(chooser);
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public static class Connectivity
    {
        static NetworkInfo Active => (Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager)?.ActiveNetworkInfo;

        public static NetworkAccess NetworkAccess => Active?.IsConnected == true ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get
            {
                var active = Active;
                if (active?.IsConnected == true) yield return active.Type == ConnectivityType.Wifi ? ConnectionProfile.WiFi : ConnectionProfile.Cellular;
            }
        }
    }
}
