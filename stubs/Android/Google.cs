// Part of the Android host stand-in: Google Play services (Android.Gms.Common, Android.Gms.Maps)
// and Firebase (Messaging, Iid, Analytics). The stand-in device has Play services; a map keeps its
// markers and camera; push messages arrive through AndroidHost.DeliverPush.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Host;
using Android.OS;
using Android.Util;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
    }

    public class GooglePlayServicesUtil : Java.Lang.Object
    {
        /// <summary>
        /// Play services always count as present in this stub; the real check can report them
        /// missing, outdated or disabled.
        /// </summary>
        public static int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        /// <summary>
        /// Any code but Success counts as recoverable here, while the real method says so only for
        /// codes such as missing, outdated or disabled services.
        /// </summary>
        public static bool IsUserRecoverableError(int errorCode) => errorCode != ConnectionResult.Success;
        /// <summary>
        /// Every non-zero code reads as SERVICE_MISSING here, while the real method names each
        /// code.
        /// </summary>
        public static string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";

        public static Dialog GetErrorDialog(int errorCode, Activity activity, int requestCode)
        {
            // This stub builds a plain OK dialog even for Success, where the real method returns
            // null. It also offers no button to install or update Play services.
            var dialog = new AlertDialog.Builder(activity).SetTitle("Google Play services").SetMessage(GetErrorString(errorCode)).SetPositiveButton("OK", (EventHandler<DialogClickEventArgs>)null).Create();
            return dialog;
        }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public static class MapsInitializer
    {
        public static int Initialize(Context context) => Gms.Common.ConnectionResult.Success;
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(LatLng target, float zoom) { Target = target; Zoom = zoom; }
        public LatLng Target { get; }
        public float Zoom { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(latLng, zoom);
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool MyLocationButtonEnabled { get; set; }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> markers = new List<Marker>();
        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        /// <summary>The markers added and the camera's last target (stand-in: readable by a test).</summary>
        public IReadOnlyList<Marker> Markers => markers;
        public CameraUpdate Camera { get; private set; }
        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker(options.Position, options.Title);
            markers.Add(m);
            return m;
        }
        public void AnimateCamera(CameraUpdate update) => Camera = update;
    }

    /// <summary>A map view: GetMapAsync hands its GoogleMap to the callback on the main thread.</summary>
    public class MapView : Widget.FrameLayout
    {
        readonly GoogleMap map = new GoogleMap();
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>The view's map (stand-in: readable by a test).</summary>
        public GoogleMap Map => map;
        public void GetMapAsync(IOnMapReadyCallback callback) => AndroidHost.Post(() => callback.OnMapReady(map));
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
        public void OnLowMemory() { }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position { get; private set; }
        internal string Title { get; private set; }
        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position, string title) { Position = position; Title = title; }
        public LatLng Position { get; }
        public string Title { get; }
        public bool IsInfoWindowShown { get; private set; }
        public void ShowInfoWindow() => IsInfoWindowShown = true;
    }
}

namespace Firebase.Iid
{
    /// <summary>The device's push token: made once and kept in the host's data folder.</summary>
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token
        {
            get
            {
                var prefs = Application.Context.GetSharedPreferences("com.google.firebase.iid", FileCreationMode.Private);
                var token = prefs.GetString("token", null);
                // Firebase's Token can be null until a token has been fetched, but this stub makes
                // one at once and keeps it in shared preferences.
                if (token == null) prefs.Edit().PutString("token", token = "host-" + Guid.NewGuid().ToString("N")).Commit();
                return token;
            }
        }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
        public override IBinder OnBind(Intent intent) => null;
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        /// <summary>A push message as Firebase delivers it: data, sender and an optional notification part.</summary>
        public RemoteMessage(IDictionary<string, string> data, string from = null, string title = null, string body = null)
        {
            Data = data ?? new Dictionary<string, string>();
            From = from;
            if (title != null || body != null) notification = new Notification(title, body);
        }

        public IDictionary<string, string> Data { get; }
        public string From { get; }
        public Notification GetNotification() => notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public override IBinder OnBind(Intent intent) => null;
    }
}

namespace Firebase.Analytics
{
    /// <summary>Logged events go to the host's event list (kind "analytics").</summary>
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public void LogEvent(string name, Bundle parameters) => AndroidHost.Record("analytics", name + (parameters != null ? " " + parameters : string.Empty), parameters);
    }
}
