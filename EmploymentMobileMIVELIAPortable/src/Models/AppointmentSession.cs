/*
 * Holds an appointment session's identity, reference code, confirmation and timing; start
 * date-time, duration and start/end times are stored separately, and nothing here keeps them
 * consistent.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class AppointmentSession
    {
        public long ActivityAttendanceId { get; set; }

        public string Name { get; set; }
        
        public DateTime StartDateTime  { get; set; }

        public TimeSpan Duration  { get; set; }

        public TimeSpan StartTime  { get; set; }

        public TimeSpan EndTime  { get; set; }

        public string ReferenceCode { get; set; }
        public bool Confirmed { get; set; }
    }
}
