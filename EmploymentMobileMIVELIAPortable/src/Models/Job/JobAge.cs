/*
 * Turns the gap between a current time and a listing's added time into a count of days, weeks,
 * months or years, plus a flag for listings one day old or less. The constructor picks the unit.
 * ToString and ToShortString only format Count and Span, and both print nothing once Span is
 * empty.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.Job
{
    public class JobAge
    {
        public bool IsNew { get; private set; }
        public int Count { get; private set; }
        public DateSpan Span { get; private set; }

        public override string ToString()
        {
            // The constructor sets empty only for ages of more than ten whole years.
            if (Span == DateSpan.empty)
            { return string.Empty; }
            if (Span == DateSpan.day && Count == 0)
            { return "today"; }
            // Count 1 gives "1 week ago". Any other count adds "s", as in "3 months ago", using
            // the enum member name as the word.
            if (Count == 1)
            { return $"{Count} {Span.ToString()} ago"; }
            return $"{Count} {Span.ToString()}s ago";
        }

        public string ToShortString()
        {
            string stringToDisplay = string.Empty;

            if (Span != DateSpan.empty)
            {
                // A new listing shows "New" whatever its Span, so a job one day old shows "New"
                // rather than "1d".
                if (IsNew)
                {
                    stringToDisplay = "New";
                }
                else
                {
                    string spanSuffix = string.Empty;
                    switch (Span)
                    {
                        case DateSpan.day:
                            spanSuffix = "d";
                            break;
                        case DateSpan.week:
                            spanSuffix = "w";
                            break;
                        case DateSpan.month:
                            spanSuffix = "M";
                            break;
                        case DateSpan.year:
                            spanSuffix = "Y";
                            break;
                    }
                    stringToDisplay = $"{Count}{spanSuffix}";
                }
            }
            return stringToDisplay;
        }

        /// <summary>
        /// dateAdded is when the listing was added. A future dateAdded gives a negative day count,
        /// which counts as new.
        /// </summary>
        public JobAge(DateTime now, DateTime dateAdded)
        {
            var interval = now - dateAdded;
            // This is a calendar-month difference that ignores the day of month: added 31 Jan and
            // now 1 Feb gives months 1, while days is 1.
            var months = (now.Year - dateAdded.Year) * 12 + now.Month - dateAdded.Month;
            // Math.Round uses banker's rounding by default, so 0.5 gives 0 and 1.5 gives 2. A
            // result of 1 or less, including a negative one, makes IsNew true.
            var days = (int)Math.Round(interval.TotalDays);

            IsNew = days <= 1;
            // Years follow calendar months. 25 months gives Count 2. 132 months gives Count 11 and
            // an empty Span.
            if (months >= 12)
            {
                Count = months / 12;
                if (Count > 10)
                {
                    Span = DateSpan.empty;
                }
                else
                {
                    Span = DateSpan.year;
                }
            }
            else
            {
                // Months also need months > 0. Added 1 Jan and now 31 Jan gives days 30 and months
                // 0, so it falls to weeks with Count 4. Days 45 with months 1 gives Count 1 month.
                if (days >= 30 && months > 0)
                {
                    Count = days / 30;
                    Span = DateSpan.month;
                }
                else
                {
                    if (days >= 7)
                    {
                        Count = days / 7;
                        Span = DateSpan.week;
                    }
                    else
                    {
                        Count = days;
                        Span = DateSpan.day; // default is day
                    }
                }
            }
        }
    }
}
