// Part of the Android host stand-in: Java.Lang, Java.IO, Java.Util and Java.Interop as plain .NET types.
using System;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of the bound Java types; here a plain .NET object that can carry a boxed value (Tag, adapters).</summary>
    public class Object : IDisposable
    {
        internal object Boxed;

        public Object() { }

        /// <summary>
        /// Both arguments are ignored in this stub; in Xamarin.Android this constructor wraps the
        /// existing Java object that the handle refers to.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The body is empty here; in Xamarin.Android, disposing releases the object's Java
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public override string ToString() => Boxed?.ToString() ?? base.ToString();

        public override bool Equals(object obj) => Boxed != null ? obj is Object o && Equals(Boxed, o.Boxed) : base.Equals(obj);

        public override int GetHashCode() => Boxed?.GetHashCode() ?? base.GetHashCode();

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Object { Boxed = value };
        public static explicit operator string(Object value) => value?.Boxed as string ?? value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(value.Boxed);

        /// <summary>Wraps any .NET value (as the bindings' JavaObjectExtensions would); Java objects pass through.</summary>
        public static Object Wrap(object value) => value as Object ?? (value == null ? null : new Object { Boxed = value });

        /// <summary>The .NET value a wrapper carries, or the object itself.</summary>
        public static object Unwrap(object value) => value is Object o && o.Boxed != null ? o.Boxed : value;
    }

    public sealed class Class : Object
    {
        readonly Type type;
        public Class(Type type) { this.type = type; }
        public string SimpleName => type.Name;
    }

    public interface ICharSequence { }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) { Boxed = value ?? string.Empty; }
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
    }

    public class IllegalArgumentException : Throwable
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : Throwable
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class SecurityException : Throwable
    {
        public SecurityException(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public static class Math
    {
        /// <summary>
        /// Java's Math.round gives 0 for NaN and clamps too-large values to the type's range; here
        /// those inputs get whatever C#'s unchecked cast yields.
        /// </summary>
        public static long Round(double value) => (long)System.Math.Floor(value + 0.5);
        public static int Round(float value) => (int)System.Math.Floor(value + 0.5f);
    }
}

namespace Java.IO
{
    /// <summary>A path on the stand-in device's disk (System.IO underneath).</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent ?? string.Empty, child); }
        public File(File parent, string child) : this(parent?.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        bool IsFile => System.IO.File.Exists(Path);
        public bool Exists() => IsFile || IsDirectory;
        public long Length() => IsFile ? new System.IO.FileInfo(Path).Length : 0;
        /// <summary>
        /// Here, a directory that cannot be made (for example, when the path names a file) throws a
        /// System.IO exception, whereas Java's mkdirs returns false.
        /// </summary>
        public bool Mkdirs() { if (IsDirectory) return false; System.IO.Directory.CreateDirectory(Path); return true; }
        public string[] List() => IsDirectory ? System.IO.Directory.GetFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Throwable
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public Date() : this(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) { }
        public Date(long time) { Time = time; }
        public long Time { get; set; }
        internal DateTime Utc => DateTimeOffset.FromUnixTimeMilliseconds(Time).UtcDateTime;
    }

    public class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo culture;
        Locale(System.Globalization.CultureInfo culture) { this.culture = culture; }
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);
        /// <summary>Java's form: language_COUNTRY, e.g. en_AU.</summary>
        public override string ToString() => culture.Name.Replace('-', '_');
    }

    /// <summary>Java's TimeZone over the machine's .NET time zones.</summary>
    public class TimeZone : Java.Lang.Object
    {
        readonly TimeZoneInfo zone;
        TimeZone(TimeZoneInfo zone) { this.zone = zone; }
        public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);
        public static TimeZone GetTimeZone(string id)
        {
            try { return new TimeZone(TimeZoneInfo.FindSystemTimeZoneById(id)); }
            catch (System.Exception) { return new TimeZone(TimeZoneInfo.Utc); }
        }
        public string ID => zone.Id;
        public int RawOffset => (int)zone.BaseUtcOffset.TotalMilliseconds;
        /// <summary>
        /// This stub gives a fixed hour whenever the zone has daylight saving; Java gives the
        /// zone's own amount.
        /// </summary>
        public int DSTSavings => zone.SupportsDaylightSavingTime ? 3600000 : 0;
        public bool InDaylightTime(Date date) => zone.IsDaylightSavingTime(date.Utc);
        public bool HasSameRules(TimeZone other) => other != null && zone.HasSameRules(other.zone);
    }
}

namespace Java.Interop
{
    /// <summary>Marks a method exported to Java (e.g. for a JavaScript interface).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute { }
}
