/*
 * Describes how an event repeats: pattern type and interval, monthly day options, first occurrence
 * times, a range ended by a date or an occurrence count, per-weekday flags and audit fields.
 * Nothing here checks that these values agree.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class RecurrencePattern
    {
        public int RecurrencePatternId { get; set; }

        public string PatternType { get; set; }

        public string RecurrenceGeneratingType { get; set; }
        /// <summary>
        /// A plain int, so zero or negative intervals are accepted here.
        /// </summary>
        public int RepeatEveryXInterval { get; set; }

        //MonthSpecificDay
        public byte? MonthSpecificDay { get; set; }

        //MonthCustomDayPartOne
        public string MonthCustomDayPartOne { get; set; }

        //MonthCustomDayPartTwo
        public string MonthCustomDayPartTwo { get; set; }

        //StartTime
        public DateTime? FirstStartDateTime { get; set; }

        //EndTime
        public DateTime? FirstEndDateTime { get; set; }

        //IsAllDay
        public bool IsAllDay { get; set; }

        public byte[] Version { get; set; }

        //From Date
        public DateTime RangeStartDate { get; set; }

        //End Date
        public DateTime? RangeEndDate { get; set; }

        //End Count
        public int? NumberOfOccurrences { get; set; }

        //Monday
        public bool Monday { get; set; }

        //Tuesday
        public bool Tuesday { get; set; }

        //Wednesday
        public bool Wednesday { get; set; }

        //Thursday
        public bool Thursday { get; set; }

        //Friday
        public bool Friday { get; set; }

        //Saturday
        public bool Saturday { get; set; }

        //Sunday
        public bool Sunday { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedOn { get; set; }
    }
}
