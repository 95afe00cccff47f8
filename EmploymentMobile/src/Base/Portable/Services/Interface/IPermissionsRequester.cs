using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    // Xamarin.Essentials 1.5.* provides a very limited set of permissions available, eg no Phone permissions.
    // The available Permissions are found from here:
    //
    // 1. https://github.com/xamarin/Essentials/blob/master/Xamarin.Essentials/Permissions/Permissions.cs
    // 2. https://github.com/xamarin/Essentials/tree/master/Xamarin.Essentials/Permissions
    public interface IPermissionsRequester
    {
        /// <summary>
        /// Platform permission objects handed to the request methods below.
        /// </summary>
        BasePermission CameraPermission { get; }
        BasePermission StorageReadPermission { get; }
        BasePermission StorageWritePermission { get; }
        BasePermission LocationPermission { get; }
        BasePermission CalendarReadPermission { get; }
        BasePermission CalendarWritePermission { get; }


        /// <summary>
        /// Requests a given set of permissions that can be requested via Xamarin.Essentials library. 
        /// </summary>
        /// <param name="permissions">List of permissions to be requested</param>
        /// <returns>Returns a PermissionStatus.</returns>
        Task<PermissionStatus> CheckAndRequestPermissions(List<BasePermission> permissions);


        /// <summary>
        /// Requests a given permission that can be requested via Xamarin.Essentials library. 
        /// </summary>
        /// <param name="permission">The permission to be requested, providing a generic type.</param>
        /// <returns>Returns a PermissionStatus.</returns>
        Task<PermissionStatus> CheckAndRequestPermission<T>(T permission) where T : BasePermission;
    }
}
