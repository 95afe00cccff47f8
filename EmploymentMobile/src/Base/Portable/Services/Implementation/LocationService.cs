/*
 * Supplies the device's current position, with a cache in front of the device query. A cached
 * position is reused only while it is present and carries no error message; otherwise the device
 * is queried again and the result is cached. Device failures come back as a position holding an
 * error message rather than as exceptions, while a query that yields no fix returns null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Xamarin.Essentials;

namespace Employment.Mobile.Base.Portable.Services.Implementation
{
    public class LocationService : ILocationService
    {
        private static string _locationCacheKey = "Location";


        /// <summary>
        /// Resolved from the service factory on every access rather than held in a field.
        /// </summary>
        private Services.Interface.ICacheProvider _cacheProvider
        {
            get { return ServiceFactory.Resolve<Services.Interface.ICacheProvider>(); }
        }

        public async Task<GeoPosition> GetCurrentLocation()
        {
            // IsCached is checked before Get, so a missing or expired entry gives null.
            var position = _cacheProvider.IsCached(_locationCacheKey, CacheClassification.Generic)
                ? _cacheProvider.Get<GeoPosition>(_locationCacheKey, CacheClassification.Generic)
                : null;

            if (position == null || !string.IsNullOrEmpty(position.ErrorMessage))
            {
                position = await GetCurrentLocationNoCache();
                if (position != null)
                {
                    // Stored with the provider's default expiry. A result carrying an ErrorMessage
                    // is cached too, but the check above makes the next call query the device
                    // again.
                    _cacheProvider.Set(_locationCacheKey, position);
                }
            }

            return position;
        }

        public async Task<GeoPosition> GetCurrentLocationNoCache()
        {
            var position = new GeoPosition();
            try
            {
                // Medium accuracy with a ten-second timeout; the token source is never cancelled,
                // so only the timeout bounds the wait.
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)), new CancellationTokenSource().Token);

                if (location != null)
                {
                    position.Latitude = location.Latitude;
                    position.Longitude = location.Longitude;
                    // Readings the device did not supply become zero.
                    position.Altitude = location.Altitude.GetValueOrDefault();
                    position.Accuracy = location.Accuracy.GetValueOrDefault();
                    position.Speed = location.Speed.GetValueOrDefault();
                    position.AltitudeAccuracy = location.VerticalAccuracy.GetValueOrDefault();
                }
                else
                {
                    // No fix gives null, so the caller caches nothing.
                    position = null;
                }
            }
            catch (FeatureNotSupportedException)
            {
                // Known failures leave the zeroed coordinates in place and describe the cause in
                // ErrorMessage.
                position.ErrorMessage = "Location services are not supported on this device";
            }
            catch (FeatureNotEnabledException)
            {
                position.ErrorMessage = "Location services are not enabled on this device";
            }
            catch (PermissionException)
            {
                position.ErrorMessage = "Permission not granted to retrieve location. You can grant this permission in the settings menu of this device.";
            }
            catch (Exception)
            {
                position.ErrorMessage = "Could not get location";
            }

            return position;
        }
    }
}
