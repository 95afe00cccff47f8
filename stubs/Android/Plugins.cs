// Part of the Android host stand-in: the Android halves of the plugins the app uses
// (Plugin.CurrentActivity, Plugin.Permissions, Iconify, ZXing.Net.Mobile's scanner, ADAL's agent
// activity, Xamarin.Essentials' Platform, and the Android Init calls of Forms Maps, Forms Material,
// ZXing.Net.Mobile.Forms and Sharpnado, which have nothing to register on the stand-in). The stand-in camera "sees" the image AndroidHost.CameraImage names.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Webkit;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            Activity last;
            /// <summary>The activity on top of the device's stack (else the last one given).</summary>
            public Activity Activity => AndroidHost.TopActivity ?? last;
            public void Init(Activity activity, Bundle bundle) => last = activity;
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace Xamarin.Essentials
{
    /// <summary>Xamarin.Essentials' Android platform hooks.</summary>
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle) { }
        public static void Init(Application application) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace JoanZapata.XamarinIconify
{
    public interface IIconFontDescriptor { }

    public static class Iconify
    {
        public static void With(IIconFontDescriptor descriptor) { }
    }

    /// <summary>A drawable showing one icon of an icon font (stand-in: the icon is readable by a test).</summary>
    public class IconDrawable : Android.Graphics.Drawables.Drawable
    {
        public IconDrawable(Context context, Enum icon) { Icon = icon; }
        public Enum Icon { get; }
        public IconDrawable WithActionBarSize() => this;
        public IconDrawable WithColorRes(int colorRes) => this;
    }
}

namespace JoanZapata.XamarinIconify.Fonts
{
    public enum FontAwesomeIcons { FaInfoCircle = 0xf05a }

    public class FontAwesomeModule : IIconFontDescriptor { }
}

namespace JoanZapata.XamarinIconify.Widget
{
    /// <summary>A TextView whose text may hold icon keys such as {fa-info-circle}.</summary>
    public class IconTextView : Android.Widget.TextView
    {
        public IconTextView(Context context) : base(context) { }
        public IconTextView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<ZXing.BarcodeFormat> PossibleFormats { get; set; } = new List<ZXing.BarcodeFormat>();
    }

    /// <summary>The scanner reads the barcode in the picture the stand-in camera sees (AndroidHost.CameraImage); null when nothing is found (cancelled).</summary>
    public class MobileBarcodeScanner
    {
        public static void Initialize(Application app) { }

        public Task<ZXing.Result> Scan(MobileBarcodeScanningOptions options) => Task.Run(() =>
        {
            var path = AndroidHost.CameraImage;
            if (path == null || !System.IO.File.Exists(path)) return null;
            using (var bitmap = SkiaSharp.SKBitmap.Decode(path))
            {
                if (bitmap == null) return null;
                var bgra = bitmap.Copy(SkiaSharp.SKColorType.Bgra8888);
                var source = new ZXing.RGBLuminanceSource(bgra.Bytes, bgra.Width, bgra.Height, ZXing.RGBLuminanceSource.BitmapFormat.BGRA32);
                var reader = new ZXing.BarcodeReaderGeneric();
                reader.Options.TryHarder = true;
                if (options?.PossibleFormats?.Count > 0) reader.Options.PossibleFormats = options.PossibleFormats;
                return reader.Decode(source);
            }
        });
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    /// <summary>
    /// ADAL's Android sign-in screen: a WebView on the "Url" extra whose AdalWebViewClient ends the
    /// activity (result Ok, with the redirect in "ReturnedUrl") once the page goes to the "Callback" URI.
    /// </summary>
    public class AuthenticationAgentActivity : Activity
    {
        public AuthenticationAgentActivity() { }

        /// <summary>The client the activity's WebView uses.</summary>
        public ActiveDirectory.AdalWebViewClient client;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var webView = new AgentWebView(this) { Id = Resource.Id.agentWebView };
            SetContentView(webView);
        }

        public override void OnBackPressed()
        {
            SetResult(Result.Canceled);
            Finish();
        }

        sealed class AgentWebView : WebView
        {
            public AgentWebView(Context context) : base(context) { }
        }

        /// <summary>ADAL's WebViewClient: finishes the agent activity with the callback URL.</summary>
        public class AdalWebViewClient : ActiveDirectory.AdalWebViewClient
        {
            public AdalWebViewClient(string callback) : base(callback) { }
        }

        public sealed class Resource
        {
            public sealed class Id
            {
                public const int agentWebView = 0x7f7e0001;
            }
        }
    }

    public class AdalWebViewClient : WebViewClient
    {
        readonly string callback;

        public AdalWebViewClient(string callback) { this.callback = callback; }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (!string.IsNullOrEmpty(callback) && url.StartsWith(callback, StringComparison.OrdinalIgnoreCase))
            {
                var activity = (Activity)view.Context;
                activity.SetResult(Result.Ok, new Intent().PutExtra("ReturnedUrl", url));
                activity.Finish();
                return true;
            }
            return false;
        }

        /// <summary>Opens a link outside the sign-in in the device's browser.</summary>
        protected void OpenLinkInBrowser(string url, Activity activity) =>
            activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
    }

    /// <summary>
    /// The Android half of ADAL's PlatformParameters (the served package is its netstandard build,
    /// whose PlatformParameters has no Activity constructor).
    /// </summary>
    public class AndroidPlatformParameters : PlatformParameters
    {
        public AndroidPlatformParameters(Activity callerActivity) : base(PromptBehavior.Auto, null)
        {
            CallerActivity = callerActivity;
        }

        public Activity CallerActivity { get; }

        /// <summary>The activity type ADAL's sign-in runs in.</summary>
        public static Type AuthenticationAgentViewType { get; set; } = typeof(AuthenticationAgentActivity);
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Activity activity, Bundle bundle) { }
    }
}

namespace Xamarin.Forms
{
    public static class FormsMaterial
    {
        public static void Init(Context context, Bundle bundle) { }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init() { }
    }
}

namespace Sharpnado.Presentation.Forms.Droid
{
    public static class SharpnadoInitializer
    {
        public static void Initialize(bool enableInternalLogger = false, bool enableInternalDebugLogger = false) { }
    }
}
