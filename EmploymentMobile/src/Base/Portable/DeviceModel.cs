/*
 * Carries a device's registration token, device type, OS platform, application name and 64-bit
 * numeric id as a plain data object.
 */
using System;

namespace Employment.Mobile.Base.Portable
{
    public class DeviceModel
    {
        public string RegistrationToken { get; set; }

        public string DeviceType { get; set; }

        public string OsPlatform { get; set; }

        public string ApplicationName { get; set; }

        public Int64 DeviceID { get; set; }
    }
}
