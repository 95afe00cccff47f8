// Part of the Android host stand-in: Android.Runtime, Android.OS, Android.Util, Android.Resource,
// Android.Preferences, Android.Provider and Android.Database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception nothing caught on the main thread (the host records it after).</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(RaiseThrowableEventArgs args)
        {
            try { UnhandledExceptionRaiser?.Invoke(null, args); }
            catch (Exception) { }
        }
    }
}

namespace Android
{
    /// <summary>The framework's android.R values the app uses.</summary>
    public sealed partial class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItem2 = 17367044;
            public const int SimpleSpinnerItem = 17367048;
        }

        public sealed class Drawable
        {
            public const int IcDialogAlert = 17301543;
        }

        public sealed class Attribute
        {
            public const int ProgressBarStyleHorizontal = 16842872;
        }
    }
}

namespace Android.OS
{
    /// <summary>A string-keyed bag of values (extras, saved state, meta-data).</summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle() { }
        internal Bundle(Bundle other) { if (other != null) PutAll(other); }

        public ICollection<string> KeySet() => Values.Keys.ToList();
        public bool ContainsKey(string key) => Values.ContainsKey(key);
        internal void PutAll(Bundle other) { foreach (var kv in other.Values) Values[kv.Key] = kv.Value; }

        public Java.Lang.Object Get(string key) => Values.TryGetValue(key, out var v) ? Java.Lang.Object.Wrap(v) : null;

        public void PutString(string key, string value) => Values[key] = value;
        public void PutInt(string key, int value) => Values[key] = value;
        public void PutLong(string key, long value) => Values[key] = value;
        public void PutBoolean(string key, bool value) => Values[key] = value;

        /// <summary>
        /// A stored value that is not a string gives its ToString text here, while Android's
        /// getString gives null for a value of another type.
        /// </summary>
        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v?.ToString() : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
        public int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        /// <summary>
        /// An int stored under the key is widened to long here, while Android's getLong gives the
        /// default for a value stored as an int.
        /// </summary>
        public long GetLong(string key, long defaultValue = 0) => Values.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt64(v) : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => Values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public string[] GetStringArray(string key) => Values.TryGetValue(key, out var v) ? v as string[] : null;

        public override string ToString() => "Bundle[{" + string.Join(", ", Values.Select(kv => kv.Key + "=" + kv.Value)) + "}]";
    }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, N = 24, Q = 29 }

    /// <summary>The stand-in device: an Android 10 (API 29) phone.</summary>
    public static class Build
    {
        public static string Manufacturer => "Host";
        public static string Model => "Android host stand-in";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }
    }

    /// <summary>External storage: a folder under the host's data folder.</summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(AndroidHost.DataPath("sdcard"));
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(AndroidHost.DataPath("sdcard", type ?? string.Empty));
    }

    public class StatFs : Java.Lang.Object
    {
        readonly string path;
        public StatFs(string path) { this.path = path; }
        public long AvailableBytes => new DriveInfo(System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(path))).AvailableFreeSpace;
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(string path) { Path = path; }
        internal string Path { get; }
        public long StatSize => new FileInfo(Path).Length;
    }

    public interface IParcelable { }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    /// <summary>The stand-in screen: 1080 x 1920 pixels at 420 dpi.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.625f;
        public DisplayMetricsDensity DensityDpi { get; set; } = (DisplayMetricsDensity)420;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }

    public enum DisplayMetricsDensity { }

    public enum ComplexUnitType { Px = 0, Dip = 1 }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
            }

            public static class ImageColumns
            {
                public const string Orientation = "orientation";
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Audio
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }

    /// <summary>An in-memory table, as a content provider's query answers.</summary>
    sealed class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows = new List<object[]>();
        int position = -1;

        public MatrixCursor(string[] columnNames) { columns = columnNames ?? new string[0]; }

        public void AddRow(object[] values) => rows.Add(values);
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public int GetColumnIndexOrThrow(string columnName)
        {
            var i = Array.IndexOf(columns, columnName);
            if (i < 0) throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
            return i;
        }
        /// <summary>
        /// Before MoveToFirst the position is -1, so this throws ArgumentOutOfRangeException, where
        /// Android's MatrixCursor throws CursorIndexOutOfBoundsException.
        /// </summary>
        public string GetString(int columnIndex) => rows[position][columnIndex]?.ToString();
        public int GetInt(int columnIndex) => Convert.ToInt32(rows[position][columnIndex] ?? 0);
        public void Close() { }
    }
}
