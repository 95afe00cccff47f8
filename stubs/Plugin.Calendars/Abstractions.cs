// Stands in for Plugin.Calendars' Calendar and CalendarEvent.
using System;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        /// <summary>The device's id for the calendar, set when it is stored.</summary>
        public string ExternalID { get; set; }

        internal Calendar Copy() => (Calendar)MemberwiseClone();
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>The device's id for the event, set when it is stored.</summary>
        public string ExternalID { get; set; }

        internal CalendarEvent Copy() => (CalendarEvent)MemberwiseClone();
    }
}
