/*
 * Describes one self-booked appointment for a timeslot. The identifying and timing fields are
 * serialized to JSON, while the fields marked JsonIgnore stay on the client as display data.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Appointment
{
	public class SelfBookingAppointment
    {
        public long JobseekerId { get; set; }
        public long AppointmentId { get; set; }

        /// <summary>
        /// TimeslotId is an int, unlike the long ids above.
        /// </summary>
        public int TimeslotId { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        public string ReasonCode { get; set; }
        public string Reason { get; set; }

        public string AppointmentType { get; set; }

        /// <summary>
        /// Timestamp is a raw long, and no unit or epoch is applied to it here.
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips every property marked this way, both when serializing and when
        /// deserializing, so these values are never filled from a JSON response.
        /// </summary>
        [JsonIgnore]
        public string Format { get; set; }

        [JsonIgnore]
        public string Location { get; set; }

        [JsonIgnore]
        public string ContactName { get; set; }

        [JsonIgnore]
        public string ContactPhone { get; set; }

        [JsonIgnore]
        public string CreationMethod { get; set; }

        [JsonIgnore]
        public bool IsCompellable { get; set; }
    }
}
