/*
 * Exposes device and app time zone ids, Australian zones as codes, an equivalence check between
 * two ids, and setting the app default, optionally Australian only.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable
{
    public interface ITimeZoneService
    {
        string DeviceTimeZoneId { get; }
        string AppTimeZoneId { get; set; }
        List<AdwCode> AustralianTimeZoneList { get; }
        bool IsEquivalentTimeZone(string timeZoneId1, string timeZoneId2);
        string SetAppDefaultTimeZone(bool australianTimeZoneOnly);
    }
}
