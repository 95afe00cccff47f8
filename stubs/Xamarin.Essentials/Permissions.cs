// The platform half of Xamarin.Essentials for the Android host stand-in: permissions. The stand-in
// device grants every Android permission the app declares in its manifest (AndroidHost.ManifestPath);
// asking for one it does not declare fails, as on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Host;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Grants every permission check and request once the manifest declares all of its Android
    /// permissions, and throws PermissionException naming the first one missing. Unlike
    /// Xamarin.Essentials, no runtime grant is read, and RequestAsync shows the user no prompt.
    /// </summary>
    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
        public FeatureNotSupportedException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException() { }
        public FeatureNotEnabledException(string message) : base(message) { }
        public FeatureNotEnabledException(string message, Exception innerException) : base(message, innerException) { }
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public BasePermission() { }
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>A permission made of Android permissions: granted when the manifest declares them all.</summary>
        public class BasePlatformPermission : BasePermission
        {
            internal virtual string[] AndroidPermissions => new string[0];

            public override Task<PermissionStatus> CheckStatusAsync()
            {
                var declared = Declared();
                var missing = declared == null ? null : AndroidPermissions.FirstOrDefault(p => !declared.Contains(p));
                if (missing != null) throw new PermissionException($"You need to declare using the permission: `{missing}` in your AndroidManifest.xml");
                return Task.FromResult(PermissionStatus.Granted);
            }

            public override Task<PermissionStatus> RequestAsync() => CheckStatusAsync();

            /// <summary>The manifest's uses-permission names; null when no manifest is loaded.</summary>
            static HashSet<string> Declared()
            {
                var path = AndroidHost.ManifestPath;
                // With no manifest path set, Declared gives null, and every permission here is
                // Granted with no check at all. Xamarin.Essentials always checks the permissions
                // that the installed app declares.
                if (string.IsNullOrEmpty(path)) return null;
                XNamespace android = "http://schemas.android.com/apk/res/android";
                return new HashSet<string>(XDocument.Load(path).Root.Elements("uses-permission").Select(e => (string)e.Attribute(android + "name")));
            }
        }

        public class CalendarRead : BasePlatformPermission { internal override string[] AndroidPermissions => new[] { "android.permission.READ_CALENDAR" }; }
        public class CalendarWrite : BasePlatformPermission { internal override string[] AndroidPermissions => new[] { "android.permission.WRITE_CALENDAR" }; }
        public class Camera : BasePlatformPermission { internal override string[] AndroidPermissions => new[] { "android.permission.CAMERA" }; }
        public class StorageRead : BasePlatformPermission { internal override string[] AndroidPermissions => new[] { "android.permission.READ_EXTERNAL_STORAGE" }; }
        public class StorageWrite : BasePlatformPermission { internal override string[] AndroidPermissions => new[] { "android.permission.WRITE_EXTERNAL_STORAGE" }; }
        public class LocationWhenInUse : BasePlatformPermission { internal override string[] AndroidPermissions => new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" }; }
    }
}
