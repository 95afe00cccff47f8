/*
 * Calls the back end's notification endpoints: registering a device's push token, and reading or
 * saving the notification settings for a named application. Registration and saving go through the
 * inherited Post and Put helpers with relative paths, while reading calls the web service client
 * directly with a full URI and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Push registration and notification settings on the back end.
    /// </summary>
    public class PushNotificationsService : BaseService, IPushNotificationsService
    {
        public async Task<long> CreateRegistration(string registrationToken, string deviceType, string operatingSystem,
            string mobileAppDescription, long currentDeviceId)
        {
            return await Post<object, long>("Notification/Registration", new
            {
                registrationToken,
                deviceType,
                operatingSystem,
                mobileAppDescription,
                currentDeviceId
            });
        }

        public async Task<List<NotificationCategory>> GetNotificationSettingsAsync(string applicationName, CancellationToken ct)
        {
            // Builds the full address from the client's base URI, since this call uses the client
            // directly rather than the relative-path helpers.
            return await _webServiceClient.GetAsync<List<NotificationCategory>>(
                $"{_webServiceClient.BaseServiceUriString}Notification/Settings?applicationName={applicationName}", ct);
        }

        public async Task SaveNotificationSettingsAsync(NotificationCategory[] request, string applicationName)
        {
            await Put<NotificationCategory[], object>($"Notification/Settings?applicationName={applicationName}", request);
        }
    }
}
