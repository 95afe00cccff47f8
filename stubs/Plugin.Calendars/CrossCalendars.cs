// Stands in for Plugin.Calendars' CrossCalendars: the device's calendars and their events, held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static CalendarsImplementation Current { get; } = new CalendarsImplementation();
    }

    /// <summary>Callers get copies: a change counts only once it is saved back.</summary>
    public class CalendarsImplementation
    {
        readonly object _lock = new object();
        // The phone comes with one calendar (its account's), as a device set up by its user does.
        readonly List<Calendar> _calendars = new List<Calendar> { new Calendar { Name = "My calendar", ExternalID = "1" } };
        // Event id -> (calendar id, event).
        readonly Dictionary<string, (string CalendarId, CalendarEvent Event)> _events = new Dictionary<string, (string, CalendarEvent)>();

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            lock (_lock)
                return Task.FromResult<IList<Calendar>>(_calendars.Select(c => c.Copy()).ToList());
        }

        /// <summary>Sets up a calendar on the device (as its user would); a new one gets an ExternalID.</summary>
        public Task AddOrUpdateCalendarAsync(Calendar calendar)
        {
            if (calendar == null)
                throw new ArgumentNullException(nameof(calendar));
            lock (_lock)
            {
                var index = _calendars.FindIndex(c => c.ExternalID == calendar.ExternalID);
                if (index < 0)
                {
                    calendar.ExternalID = Guid.NewGuid().ToString();
                    _calendars.Add(calendar.Copy());
                }
                else
                    _calendars[index] = calendar.Copy();
            }
            return Task.CompletedTask;
        }

        /// <summary>The event with this id, or null if there is none.</summary>
        public Task<CalendarEvent> GetEventByIdAsync(string externalId)
        {
            lock (_lock)
                return Task.FromResult(externalId != null && _events.TryGetValue(externalId, out var entry) ? entry.Event.Copy() : null);
        }

        /// <summary>Stores the event in the calendar; an event not stored yet gets a new ExternalID.</summary>
        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            if (calendar == null)
                throw new ArgumentNullException(nameof(calendar));
            if (calendarEvent == null)
                throw new ArgumentNullException(nameof(calendarEvent));
            if (calendarEvent.End < calendarEvent.Start)
                throw new ArgumentException("The event ends before it starts.", nameof(calendarEvent));
            lock (_lock)
            {
                if (!_calendars.Any(c => c.ExternalID == calendar.ExternalID))
                    throw new ArgumentException("No such calendar on the device.", nameof(calendar));
                if (calendarEvent.ExternalID == null || !_events.ContainsKey(calendarEvent.ExternalID))
                    calendarEvent.ExternalID = Guid.NewGuid().ToString();
                _events[calendarEvent.ExternalID] = (calendar.ExternalID, calendarEvent.Copy());
            }
            return Task.CompletedTask;
        }

        /// <summary>Removes the event from the calendar; false if it was not there.</summary>
        public Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            if (calendar == null)
                throw new ArgumentNullException(nameof(calendar));
            if (calendarEvent == null)
                throw new ArgumentNullException(nameof(calendarEvent));
            lock (_lock)
            {
                var found = calendarEvent.ExternalID != null
                    && _events.TryGetValue(calendarEvent.ExternalID, out var entry)
                    && entry.CalendarId == calendar.ExternalID;
                return Task.FromResult(found && _events.Remove(calendarEvent.ExternalID));
            }
        }
    }
}
