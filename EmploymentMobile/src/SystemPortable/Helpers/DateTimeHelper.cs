/*
 * Date and time helpers covering Unix epoch conversion, null-or-empty checks, day and month
 * differences, and human-readable formatting. A shared static offset set by ProcessDateTimeOffset
 * shifts CurrentDateTime and CurrentDate, which CompareToTodaysDate and PrettyPrintDayLong treat
 * as "now", so the offset should be set before these are used. Several formatters return an empty
 * string when they choose to show nothing, such as a zero day count or a midnight time.
 */
using System;
using System.Globalization;

using Employment.Mobile.SystemPortable.Extensions;
using Serilog;

namespace Employment.Mobile.SystemPortable.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Has Kind Unspecified, and the conversions subtract it directly with no time zone
        /// conversion, so a local DateTime gives a count based on local time.
        /// </summary>
        private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1);
        private static readonly DateTime _sqlMinimumDateTime = new DateTime(1753, 1, 1);

        /// <summary>
        /// Added to the device clock by CurrentDateTime. Only ProcessDateTimeOffset sets it.
        /// </summary>
        public static TimeSpan DateTimeOffset { get; private set; } = TimeSpan.Zero;
        public static bool HasOffset => !DateTimeOffset.Equals(TimeSpan.Zero);
        public static DateTime CurrentDateTime => HasOffset ? DateTime.Now.Add(DateTimeOffset) : DateTime.Now;
        public static DateTime CurrentDate => CurrentDateTime.Date;

        public static DateTime SQLDateTimeMinValue()
        {
            return _sqlMinimumDateTime.Date;
        }

        public static long ToUnixTimeInMs(this DateTime date, int daysOffset = 0)
        {
            // The day offset is applied before subtracting. For example, epoch plus one day with
            // daysOffset 0 gives 86,400,000. The cast truncates fractions of a millisecond.
            return (long)((date.AddDays(daysOffset) - _unixEpoch).TotalSeconds * 1000);
        }
        
        public static long ToUnixTimeInSec(this DateTime date, int daysOffset = 0)
        {
            // The cast truncates toward zero, so 1.9 seconds gives 1.
            return (long)(date.AddDays(daysOffset) - _unixEpoch).TotalSeconds;
        }

        public static bool IsNullOrEmpty(DateTimeOffset? dateTimeOffset)
        {
            return !dateTimeOffset.HasValue || System.DateTimeOffset.MinValue.Equals(dateTimeOffset.Value);
        }

        public static bool IsNullOrEmpty(DateTime? dateTime)
        {
            // DateTime.MinValue counts as empty, the same as null.
            return !dateTime.HasValue || DateTime.MinValue.Equals(dateTime);
        }

        public static bool IsNullOrEmpty(TimeSpan? timeSpan)
        {
            return !timeSpan.HasValue || TimeSpan.Zero.Equals(timeSpan);
        }

        public static int GetDaysDifference(this DateTime dateTimeOne, DateTime dateTimeTwo)
        {
            // Times of day are dropped first, so 23:59 on one day to 00:01 on the next gives 1.
            // The result is negative when the first date is earlier than the second.
            return (dateTimeOne.Date - dateTimeTwo.Date).Days;
        }

        public static int CompareToTodaysDate(DateTime dateTime)
        {
            // Positive when the given date is before today on the offset-adjusted clock, zero on
            // the same day, and negative when it is later.
            return CurrentDate.CompareTo(dateTime.Date);
        }

        public static DateTime FromUnixTimeInMs(this long unixTimeMillis)
        {
            return _unixEpoch.AddMilliseconds(unixTimeMillis);
        }
        
        public static DateTime FromUnixTimeInSec(this int unixTimeSec)
        {
            return _unixEpoch.AddSeconds(unixTimeSec);
        }

        public static string ToTimeFormatted(this DateTime dateTime)
        {
            // 12-hour clock, using the current culture's AM/PM designators.
            return dateTime.ToString("hh:mm tt");
        }
        
        public static string FormatToLongDate(this DateTime date)
        {
            return string.Format("{0:D}", date.Date);
        }

        public static DateTime SetTime(this DateTime date, int hour, int minute, int second)
        {
            return new DateTime(date.Year, date.Month, date.Day, hour, minute, second);
        }
        
        public static string TimespanToDateTimeFormat(TimeSpan timeSpan, string format)
        {
            // The span's ticks become a DateTime counted from year 1, so only the time-of-day
            // parts are meaningful for spans under a day. A negative span makes the constructor
            // throw.
            DateTime myDateTime = new DateTime(timeSpan.Ticks);
            return myDateTime.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string PrettyPrint(TimeSpan timeSpan)
        {
            // Under 24 hours only hours and minutes are shown: 5 h 7 min gives "05:07". The hh
            // format drops the sign.
            if (Math.Abs(timeSpan.TotalHours) < 24)
                return timeSpan.ToString(@"hh\:mm") ?? "";

            var days = timeSpan.Days;
            var showHours = timeSpan.Hours > 0;
            var showMinutes = timeSpan.Minutes > 0;

            var time = string.Empty;

            if (showHours && !showMinutes)
                time = string.Format("{0} hours", timeSpan.Hours);
            else if (showHours & showMinutes)
                time = string.Format("{0}:{1:00}", timeSpan.Hours, timeSpan.Minutes);
            else if (!showHours & showMinutes)
                time = string.Format("{0} mins", timeSpan.Minutes);

            // 2 days 3 h 5 min gives "2 days, 3:05", 1 day 4 h gives "1 day, 4 hours", and exactly
            // 3 days gives "3 days". Seconds are never shown.
            return string.Format("{0}{1}{2}{3}", days, Math.Abs(days) > 1 ? " days" : " day", string.IsNullOrEmpty(time) ? string.Empty : ", ", time);
        }

        public static string PrettyPrintDateTime(DateTime dateTime, string format, string unwantedTimeStamp = "12:00 AM")
        {
            var dateString = dateTime.ToString(format, CultureInfo.InvariantCulture);
            // Only a stamp at the very end is removed. With format "MMM dd hh:mm tt", a midnight
            // value ending in "12:00 AM" loses that suffix and the trailing space.
            if (dateString.EndsWith(unwantedTimeStamp, StringComparison.Ordinal))
            {
                dateString = dateString.Remove(dateString.LastIndexOf(unwantedTimeStamp, StringComparison.Ordinal)).Trim();
            }
            return dateString;
        }

        public static string PrettyPrintTime(DateTime dateTime)
        {
            var timeString = string.Empty;

            // Midnight (hour and minute both zero) is treated as "no time" and gives an empty
            // string.
            if (!(dateTime.Hour == 0 && dateTime.Minute == 0))
            {
                timeString = dateTime.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }

            return timeString;
        }

        public static void ProcessDateTimeOffset(TimeSpan? offset)
        {
            // Null resets the offset to zero, which turns the shift off.
            DateTimeOffset = !offset.HasValue ? TimeSpan.Zero : offset.Value;
            Log.Verbose("DateTimeHelper.AddDateTimeOffset: DateTimeOffset set to: " + DateTimeOffset.ToString("d\\:hh\\:mm"));
        }

        public static string PrettyPrint(DateTime dateTime, string timeFormat = "", string dateFormat = "")
        {
            if (string.IsNullOrEmpty(timeFormat))
            {
                timeFormat = "hh:mm tt";
            }
            if (string.IsNullOrEmpty(dateFormat))
            {
                dateFormat = "ddd, MMM dd, yyyy";
            }
            // Compares against DateTime.Today from the device clock, not the offset-adjusted
            // CurrentDate.
            return dateTime.ToString(dateTime.Date == DateTime.Today ? timeFormat : dateFormat);
        }

        public static string PrettyPrintDayShort(short days)
        {
            // Buckets: under 7 in days, under 31 in whole weeks, under 365 in 30-day months,
            // otherwise 365-day years. So 45 gives "1 m" and 400 gives "1 y". Negative values fall
            // into the days branch.
            if (days == 0)
            {
                return string.Empty;
            }
            if (days < 7)
                return string.Format("{0} d", days);
            if (days < 31)
                return string.Format("{0} w", days / 7);
            if (days < 365)
                return string.Format("{0} m", days / 30);

            return string.Format("{0} y", days / 365);
        }
        
        public static string PrettyPrintDayLong(int days, bool isPastPeriod = true)
        {
            if (days == 0)
                return "today";
            if (days == 1)
                return isPastPeriod ? "yesterday" : "tomorrow";
            if (days < 7)
                return string.Format("{0} days {1}", days, isPastPeriod ? "ago" : string.Empty);
            if (days < 31)
            {
                // Integer division: 10 days gives 1 and so "last week"; 20 days gives "2 weeks
                // ago".
                var x = days / 7;
                if (x == 1)
                    return (isPastPeriod ? "last" : "next") + " week";
                return string.Format("{0} weeks {1}", x, isPastPeriod ? "ago" : string.Empty);
            }

            if (days < 365)
            {
                // Months are counted by calendar from the shifted date to today, so 40 days can
                // give 1 or 2 depending on the current day of the month.
                var m = MonthsDifference(CurrentDate.AddDays((isPastPeriod ? -1 : 1) * days), CurrentDate);
                if (m == 1)
                    return (isPastPeriod ? "last" : "next") + " month";
                return string.Format("{0} months {1}", m, isPastPeriod ? "ago" : string.Empty);
            }

            // Counts whole years between the shifted date and today, with the same one-year
            // wording rule as months.
            var y = YearsDifference(CurrentDate.AddDays((isPastPeriod ? -1 : 1) * days), CurrentDate);
            if (y == 1)
                return (isPastPeriod ? "last" : "next") + " year";

            return string.Format("{0} years {1}", y, isPastPeriod ? "ago" : string.Empty);
        }

        public static int YearsDifference(DateTime start, DateTime end)
        {
            // One less than the year gap, plus one once the end has reached the start's month and
            // day. From 15 June of year Y, 14 June of Y+3 gives 2 and 15 June of Y+3 gives 3.
            return end.Year - start.Year - 1 +
                   (((end.Month > start.Month) ||
                     ((end.Month == start.Month) && (end.Day >= start.Day)))
                       ? 1 : 0);
        }

        public static int MonthsDifference(DateTime start, DateTime end)
        {
            // Counts calendar months and ignores days. Start in November and end in February of
            // the next year gives 3; the sign is dropped, so order does not matter.
            var val = (end.Year - start.Year) * 12 + end.Month - start.Month;
            if (val < 0) val *= -1;
            return val;
        }
    }
}
