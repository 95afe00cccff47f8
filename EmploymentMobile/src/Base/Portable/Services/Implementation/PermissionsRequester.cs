/*
 * Checks Xamarin.Essentials permissions one by one and requests them when needed; each permission
 * property returns a new instance on every access.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.Base.Portable.Services.Implementation
{
    public class PermissionsRequester : IPermissionsRequester
    {
        public BasePermission CameraPermission => new Camera();
        public BasePermission StorageReadPermission => new StorageRead();
        public BasePermission StorageWritePermission => new StorageWrite();
        public BasePermission LocationPermission => new LocationWhenInUse();
        public BasePermission CalendarReadPermission => new CalendarRead();
        public BasePermission CalendarWritePermission => new CalendarWrite();

        /// <summary>
        /// Null or empty input returns Unknown. Otherwise permissions are handled in list order,
        /// stopping at the first one that is not granted and returning its status, so later ones
        /// are never requested. If all are granted, the result is Granted.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissions(List<BasePermission> permissions)
        {
            var result = PermissionStatus.Unknown;

            if (permissions is not null && permissions.Any())
            {
                foreach (var permission in permissions)
                {
                    result = await CheckAndRequestPermission(permission);
                    if (result is not PermissionStatus.Granted)
                    {
                        break;
                    }
                }
            }

            return result;

        }

        public async Task<PermissionStatus> CheckAndRequestPermission<T>(T permission)
            where T : BasePermission
        {
            // The user is prompted only when the current status is not already Granted.
            var status = await permission.CheckStatusAsync();
            if (status is not PermissionStatus.Granted)
                status = await permission.RequestAsync();

            return status;
        }
    }
}
