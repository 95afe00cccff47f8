/*
 * Holds one static, settable ILocalNotifier that is shared across the whole app.
 */
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable
{
    public class LocalNotificationService
    {
        public static ILocalNotifier LocalNotifier { get; set; }
    }
}
