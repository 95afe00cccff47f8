using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// The time zone the app works in: the device's, or with australianTimeZoneOnly an Australian
    /// one (Sydney when the device's zone is not Australian). Platforms supply the device zone and
    /// may compare zones by their rules.
    /// </summary>
    public abstract class SystemTimeZoneService
    {
        public const string DefaultAustralianTimeZoneId = "Australia/Sydney";

        public abstract string DeviceTimeZoneId { get; }

        public string AppTimeZoneId { get; set; }

        public List<AdwCode> AustralianTimeZoneList { get; } = new List<AdwCode>
        {
            new AdwCode("Australia/Sydney", "New South Wales"),
            new AdwCode("Australia/Melbourne", "Victoria"),
            new AdwCode("Australia/Brisbane", "Queensland"),
            new AdwCode("Australia/Adelaide", "South Australia"),
            new AdwCode("Australia/Perth", "Western Australia"),
            new AdwCode("Australia/Hobart", "Tasmania"),
            new AdwCode("Australia/Darwin", "Northern Territory")
        };

        public virtual bool IsEquivalentTimeZone(string timeZoneId1, string timeZoneId2)
        {
            return !string.IsNullOrWhiteSpace(timeZoneId1) && string.Equals(timeZoneId1, timeZoneId2, StringComparison.Ordinal);
        }

        public string SetAppDefaultTimeZone(bool australianTimeZoneOnly)
        {
            var deviceTimeZoneId = DeviceTimeZoneId;
            AppTimeZoneId = !australianTimeZoneOnly || AustralianTimeZoneList.Any(zone => IsEquivalentTimeZone(zone.Code, deviceTimeZoneId))
                ? deviceTimeZoneId
                : DefaultAustralianTimeZoneId;
            return AppTimeZoneId;
        }
    }
}
