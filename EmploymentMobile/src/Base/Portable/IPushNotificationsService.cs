using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// CreateRegistration takes the current device id and returns a device id, so keep the returned
    /// value to pass back on the next registration. Reading settings accepts a CancellationToken;
    /// saving does not. regCategoryType 3 marks the default category.
    /// </summary>
    public interface IPushNotificationsService
    {
        /// <summary>
        /// Create a push notification registration that subscribes to topic.
        /// </summary>
        /// <param name="registrationToken">registration token</param>
        /// <param name="deviceType">type of device: Tablet or Phone</param>
        /// <param name="operatingSystem">operating system: Android or IOS</param>
        /// <param name="mobileAppDescription">description of the mobile app that subscribes to topic</param>
        /// <returns>device id of the registration.</returns>
        Task<long> CreateRegistration(string registrationToken, string deviceType, string operatingSystem,
            string mobileAppDescription, long currentDeviceId);

        /// <summary>
        /// Retrieve registration's notification settings
        /// </summary>
        /// <returns>notification settings</returns>
        Task<List<NotificationCategory>> GetNotificationSettingsAsync(string applicationName,
            CancellationToken ct);

        /// <summary>
        /// Save current registration's notification settings
        /// </summary>
        /// <param name="applicationName">Application that own the notification settings</param>
        /// <param name="request">
        /// current registration's notification settings. regCategoryType 3 indicates
        /// the default notification category; Note that it doesn't matter whether the default category is
        /// enabled or not because the app will automatically register to all topics and to be filtered on the
        /// client's side.
        /// </param>
        Task SaveNotificationSettingsAsync(NotificationCategory[] request, string applicationName);
    }
}
