// The platform half of Xamarin.Essentials for the Android host stand-in: device and display facts,
// read from the stand-in device (Android.OS.Build, its resources' configuration and display metrics).
using System;
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Model => Build.Model;
        public static string Manufacturer => Build.Manufacturer;
        public static string VersionString => Build.VERSION.Release;

        /// <summary>The release as a version; a bare major number such as "10" reads as 10.0.</summary>
        public static Version Version => Version.TryParse(VersionString, out var v) ? v
            : int.TryParse(VersionString, out var major) ? new Version(major, 0) : new Version(0, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>A large or bigger screen layout is a tablet, else a phone.</summary>
        public static DeviceIdiom Idiom =>
            (Application.Context.Resources.Configuration.ScreenLayout & ScreenLayout.SizeMask) >= ScreenLayout.SizeLarge ? DeviceIdiom.Tablet : DeviceIdiom.Phone;

        /// <summary>The stand-in is not an emulator.</summary>
        public static DeviceType DeviceType => DeviceType.Physical;
    }

    public enum DeviceType { Unknown = 0, Physical = 1, Virtual = 2 }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }

        /// <summary>
        /// Only Android and iOS exist here. Xamarin.Essentials also defines UWP, tvOS, watchOS,
        /// Tizen and Unknown.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string name;
        DeviceIdiom(string name) { this.name = name; }

        /// <summary>
        /// Only Phone and Tablet exist here, so Idiom never yields anything else.
        /// Xamarin.Essentials also defines Desktop, TV, Watch and Unknown, and reports them from
        /// the Android UI mode.
        /// </summary>
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => string.Equals(name, other.name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DeviceIdiom i && Equals(i);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    /// <summary>
    /// Only MainDisplayInfo is provided. Xamarin.Essentials also has KeepScreenOn and a
    /// MainDisplayInfoChanged event.
    /// </summary>
    public static class DeviceDisplay
    {
        /// <summary>The stand-in screen in pixels, with its density.</summary>
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var m = Application.Context.Resources.DisplayMetrics;
                return new DisplayInfo(m.WidthPixels, m.HeightPixels, m.Density);
            }
        }
    }

    /// <summary>
    /// Orientation and Rotation are missing here, though Xamarin.Essentials' DisplayInfo carries
    /// both.
    /// </summary>
    public readonly struct DisplayInfo : IEquatable<DisplayInfo>
    {
        internal DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }

        public bool Equals(DisplayInfo other) => Width.Equals(other.Width) && Height.Equals(other.Height) && Density.Equals(other.Density);
        public override bool Equals(object obj) => obj is DisplayInfo d && Equals(d);
        public override int GetHashCode() => (Width, Height, Density).GetHashCode();
        public override string ToString() => $"Height: {Height}, Width: {Width}, Density: {Density}";
    }
}
