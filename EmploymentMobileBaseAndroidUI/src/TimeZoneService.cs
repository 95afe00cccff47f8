/*
 * Android time-zone service built on java.util.TimeZone. It reports the device zone and compares
 * zones by their rules. ITimeZoneService members are implemented explicitly and delegate to the
 * base class members.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Employment.Mobile.Base.Portable;
using Serilog;
using Java.Util;

namespace Employment.Mobile.Base.AndroidUI
{
    public class TimeZoneService : SystemTimeZoneService, ITimeZoneService
    {
        public override string DeviceTimeZoneId => TimeZone.Default.ID;

        public override bool IsEquivalentTimeZone(string timeZoneId1, string timeZoneId2)
        {
            bool result = false;

            // Either id null or blank makes the result false.
            if (!string.IsNullOrWhiteSpace(timeZoneId1) && !string.IsNullOrWhiteSpace(timeZoneId2))
            {
                // Identical strings match without a lookup. Otherwise the two zones match when
                // they share the same offset and daylight-saving rules.
                result = timeZoneId1.Equals(timeZoneId2);
                if (!result)
                {
                    // Java's GetTimeZone returns GMT for an unknown id, so two unrecognised ids
                    // compare as equivalent.
                    TimeZone first = TimeZone.GetTimeZone(timeZoneId1);
                    TimeZone second = TimeZone.GetTimeZone(timeZoneId2);
                    if (first != null && second != null)
                    {
                        result = first.HasSameRules(second);
                    }
                }
            }
            return result;
        }

        string ITimeZoneService.AppTimeZoneId
        {
            get { return this.AppTimeZoneId; }
            set { this.AppTimeZoneId = value; }
        }

        List<AdwCode> ITimeZoneService.AustralianTimeZoneList => this.AustralianTimeZoneList;

        string ITimeZoneService.SetAppDefaultTimeZone(bool australianTimeZoneOnly)
        {
            return this.SetAppDefaultTimeZone(australianTimeZoneOnly);
        }
    }
}
