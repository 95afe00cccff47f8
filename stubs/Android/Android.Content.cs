// Part of the Android host stand-in: Android.Content, Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        ClearTask = 0x8000,
        ReorderToFront = 0x20000,
        ClearWhenTaskReset = 0x80000,
        NewDocument = 0x80000,
        ClearTop = 0x4000000,
        MultipleTask = 0x8000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000,
    }

    public enum DialogButtonType { Positive = -1, Negative = -2 }

    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ActivityNotFoundException : Java.Lang.Throwable
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    /// <summary>A context: gives the app its package, resources, services, files and preferences, and starts activities.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";
        public const string AlarmService = "alarm";
        public const string DownloadService = "download";
        public const string WindowService = "window";

        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public virtual Context ApplicationContext => (Context)Application.Current ?? this;
        /// <summary>
        /// The app's resources come from the shared Resources.System object here, whereas on
        /// Android Resources.System holds only the framework's resources.
        /// </summary>
        public virtual Resources Resources => Resources.System;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual string PackageName => Host.Manifest.Package;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService) return new Views.LayoutInflater(this);
            lock (services)
            {
                if (!services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case InputMethodService: service = new Views.InputMethods.InputMethodManager(); break;
                        case NotificationService: service = new NotificationManager(); break;
                        case ConnectivityService: service = new Net.ConnectivityManager(); break;
                        case AlarmService: service = new AlarmManager(); break;
                        case DownloadService: service = new DownloadManager(); break;
                        case WindowService: service = new Views.WindowManager(); break;
                        default: return null;
                    }
                    services[name] = service;
                }
                return service;
            }
        }

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);

        /// <summary>Preferences kept in DataDir/shared_prefs/NAME.xml.</summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        /// <summary>
        /// This stub always returns null, unlike Android, which returns the current sticky
        /// broadcast that matches the filter (for example, the battery state).
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter));
            return null;
        }

        /// <summary>Delivers to the receivers registered for the action, or to the receiver class the intent names.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (receivers) targets = receivers.Where(r => r.filter.Match(intent)).Select(r => r.receiver).ToList();
            var type = AndroidHost.ResolveActivityType(intent);
            if (type != null && typeof(BroadcastReceiver).IsAssignableFrom(type)) targets.Add((BroadcastReceiver)Activator.CreateInstance(type));
            var context = ApplicationContext;
            foreach (var r in targets) AndroidHost.Post(() => r.OnReceive(context, intent));
        }
    }

    public class ContextWrapper : Context
    {
        /// <summary>
        /// Gives the application context, unlike Android, where BaseContext is the context the
        /// wrapper was built around.
        /// </summary>
        public Context BaseContext => ApplicationContext;
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        public ComponentName(Context context, Type type) : this(context?.PackageName ?? Host.Manifest.Package, type.FullName) { }
        public string PackageName { get; }
        public string ClassName { get; }
        /// <summary>
        /// Gives "package/class", which on Android is FlattenToString's form; Android's ToString
        /// wraps it as "ComponentInfo{package/class}".
        /// </summary>
        public override string ToString() => PackageName + "/" + ClassName;
    }

    /// <summary>What to start: an activity class of the app, or an action the device's other apps handle.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); ComponentType = type; }
        internal Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component; ComponentType = o.ComponentType;
            categories.AddRange(o.categories);
            if (o.extras != null) extras = new Bundle(o.extras);
        }

        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        internal Type ComponentType { get; set; }
        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        Bundle E => extras ?? (extras = new Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { if (!categories.Contains(category)) categories.Add(category); return this; }

        public Intent PutExtra(string name, string value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, int value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, long value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, double value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable value) { E.Values[name] = value; return this; }
        public Intent PutExtra(string name, Bundle value) { E.Values[name] = value; return this; }
        public Intent PutExtras(Bundle extras) { if (extras != null) E.PutAll(extras); return this; }

        public string GetStringExtra(string name) => extras?.GetString(name);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public int GetIntExtra(string name, int defaultValue) => extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras?.GetLong(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetBoolean(name, defaultValue) ?? defaultValue;

        /// <summary>An activity of the app when the intent names one; else the device's own app for the action (browser, dialer, mail, files).</summary>
        public ComponentName ResolveActivity(PackageManager pm)
        {
            if (Component != null) return AndroidHost.ResolveActivityType(this) != null ? Component : null;
            // Any non-null action gets a made-up component, unlike Android, which returns null
            // when no installed activity handles the intent.
            return Action == null ? null : new ComponentName("android.host", Action);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            if (title != null) chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (categories.Count > 0) parts.Add("cat=[" + string.Join(",", categories) + "]");
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Component != null) parts.Add("cmp=" + Component);
            // The extras themselves are printed, whereas Android's ToString shows only "(has
            // extras)".
            if (extras != null && extras.KeySet().Count > 0) parts.Add("extras=" + extras);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    /// <summary>The action/scheme/host a registered receiver listens for.</summary>
    public class IntentFilter : Java.Lang.Object
    {
        readonly string action;
        public IntentFilter(string action) { this.action = action; }
        /// <summary>
        /// Only the action is compared. On Android, a filter that declares no data or type does not
        /// match an intent that carries data or a type.
        /// </summary>
        internal bool Match(Intent intent) => intent.Action != null && intent.Action == action;
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>Preferences kept in DataDir/shared_prefs/NAME.xml in Android's own map format.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        internal static SharedPreferences Get(string name)
        {
            lock (open)
            {
                var file = Path.Combine(AndroidHost.DataPath("shared_prefs"), name + ".xml");
                if (!open.TryGetValue(file, out var prefs)) open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": map[key] = e.Value; break;
                    case "int": map[key] = int.Parse(value); break;
                    case "boolean": map[key] = bool.Parse(value); break;
                }
            }
        }

        /// <summary>
        /// A value stored under another type gives the default here, unlike Android, which throws a
        /// ClassCastException.
        /// </summary>
        T Read<T>(string key, T defValue) { lock (map) return map.TryGetValue(key, out var v) && v is T t ? t : defValue; }

        public string GetString(string key, string defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Save(Dictionary<string, object> changes, HashSet<string> removed)
        {
            lock (map)
            {
                foreach (var k in removed) map.Remove(k);
                foreach (var kv in changes) map[kv.Key] = kv.Value;
                var root = new XElement("map");
                foreach (var kv in map)
                {
                    switch (kv.Value)
                    {
                        case string s: root.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                        case int i: root.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i))); break;
                        case bool b: root.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    }
                }
                new XDocument(root).Save(file);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removed = new HashSet<string>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null) return Remove(key);
                removed.Remove(key); changes[key] = value; return this;
            }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { changes.Remove(key); removed.Add(key); return this; }
            /// <summary>
            /// Always returns true, and a failed write throws from Save instead. Android returns
            /// false when the write fails.
            /// </summary>
            public bool Commit() { prefs.Save(changes, removed); return true; }
        }
    }

    /// <summary>Opens file:// URIs and the content:// URIs FileProvider hands out.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        internal static string PathOf(Net.Uri uri)
        {
            if (uri == null) return null;
            if (uri.Scheme == "file") return uri.Path;
            if (uri.Scheme == "content" && uri.Path.StartsWith("/root/", StringComparison.Ordinal)) return uri.Path.Substring("/root".Length);
            throw new Java.IO.FileNotFoundException("No content provider: " + uri);
        }

        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(PathOf(uri));

        public Stream OpenOutputStream(Net.Uri uri) => OpenOutputStream(uri, "w");

        public Stream OpenOutputStream(Net.Uri uri, string mode)
        {
            var path = PathOf(uri);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, mode.Contains("a") ? FileMode.Append : FileMode.Create);
        }

        public ParcelFileDescriptor OpenFileDescriptor(Net.Uri uri, string mode)
        {
            var path = PathOf(uri);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(path);
            return new ParcelFileDescriptor(path);
        }

        /// <summary>
        /// The MIME type comes from the path's extension for any scheme. Android's ContentResolver
        /// asks a provider, and only for content URIs.
        /// </summary>
        public string GetType(Net.Uri uri) => Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(Path.GetExtension(uri?.Path ?? string.Empty).TrimStart('.'));

        /// <summary>One row with the file's path, name, size and orientation 0 for the columns asked.</summary>
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            string path;
            try { path = PathOf(uri); } catch (Java.IO.FileNotFoundException) { return null; }
            var columns = projection ?? new[] { "_data", "_display_name", "_size" };
            var cursor = new Database.MatrixCursor(columns);
            if (File.Exists(path))
                cursor.AddRow(columns.Select(c => c == "_data" ? path : c == "_display_name" ? Path.GetFileName(path) : c == "_size" ? (object)new FileInfo(path).Length : 0).ToArray());
            return cursor;
        }
    }

    public static class ContentUris
    {
        public static Net.Uri WithAppendedId(Net.Uri contentUri, long id) => Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum PackageInfoFlags { Providers = 8, MetaData = 128, Signatures = 64, MatchDefaultOnly = 65536 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public Bundle MetaData { get; set; }
    }

    public class ProviderInfo : Java.Lang.Object
    {
        public string Authority { get; set; }
        public string Name { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
        public IList<ProviderInfo> Providers { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public class NameNotFoundException : Java.Lang.Throwable
        {
            public NameNotFoundException(string message) : base(message) { }
        }

        static void Check(string packageName)
        {
            if (packageName != Host.Manifest.Package) throw new NameNotFoundException(packageName);
        }

        /// <summary>The app's own ApplicationInfo; meta-data from the manifest's &lt;application&gt;.</summary>
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            Check(packageName);
            // Meta-data is filled in whatever the flags are, whereas Android fills it only when
            // MetaData is asked for.
            return new ApplicationInfo { MetaData = Host.Manifest.MetaData() };
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            Check(packageName);
            // Providers are listed whatever the flags are, whereas Android lists them only when
            // Providers is asked for.
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = Host.Manifest.VersionName,
                VersionCode = Host.Manifest.VersionCode,
                ApplicationInfo = GetApplicationInfo(packageName, flags),
                Providers = Host.Manifest.Providers(),
            };
        }

        /// <summary>
        /// The info argument is ignored, so the label is always the manifest's.
        /// </summary>
        public string GetApplicationLabel(ApplicationInfo info) => Host.Manifest.Label;

        /// <summary>Only the app itself is installed on the stand-in device.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            packageName == Host.Manifest.Package ? new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher) : null;

        /// <summary>The device's browser answers http(s) views; no other app is installed.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var list = new List<ResolveInfo>();
            if (intent.Component != null && AndroidHost.ResolveActivityType(intent) != null)
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = intent.Component.ClassName, PackageName = Host.Manifest.Package } });
            else if (intent.Action == Intent.ActionView && (intent.Data?.Scheme == "http" || intent.Data?.Scheme == "https"))
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = "browser", PackageName = "android.host.browser" } });
            return list;
        }
    }
}

namespace Android.Content.Res
{
    [Flags]
    public enum ScreenLayout { SizeMask = 15, SizeNormal = 2, SizeLarge = 3 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// This value is fixed at SizeNormal, whereas Android reports the device's screen size.
        /// </summary>
        public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeNormal;
    }

    /// <summary>The app's resources: values from the Resources folder, ids from the Resource class.</summary>
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public class NotFoundException : Java.Lang.Throwable
        {
            public NotFoundException(string message) : base(message) { }
        }

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        /// <summary>The id a name has in the registered Resource classes (or the framework's), 0 when none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var slash = name.IndexOf('/');
            if (slash > 0) { defPackage = name.Contains("android:") ? "android" : defPackage; defType = name.Substring(0, slash).Split(':').Last(); name = name.Substring(slash + 1); }
            return ResourceRegistry.IdOf(defPackage == "android" ? "android:" + defType : defType, name);
        }

        /// <summary>A colour from the app's values (res/values/*.xml).</summary>
        public Graphics.Color GetColor(int id) => Graphics.Color.ParseColor(ResourceRegistry.Value(id) ?? throw new NotFoundException($"Color resource ID #0x{id:x}"));
    }
}
