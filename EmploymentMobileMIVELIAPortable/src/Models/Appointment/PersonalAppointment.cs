/*
 * Represents a personal appointment stored in SQLite under PrimaryId. Its start date and time
 * persist through a formatted string property, whose setter also fills the non-persisted
 * StartTime. The end values are derived from StartTime plus Duration in minutes.
 */
using System;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable.Models.Appointment
{
    public class PersonalAppointment
    {
        /// <summary>
        /// This nullable Id is separate from PrimaryId, which alone is the table key.
        /// </summary>
        public long? Id { get; set; }
        [PrimaryKey]
        public long PrimaryId { get; set; }

        public string Employer { get; set; }

        public string Type { get; set; }

        public string Reason { get; set; }

        public DateTime StartDateTime { get; set; }
        [JsonIgnore, Ignore]
        public TimeSpan StartTime { get; set; }
        //Get the start date and time as a string
        public string StartDateTimeString
        {
	        // The same "dMMMyyyy H:mm:ss" pattern is used for writing and for the first parse
	        // attempt, so a value this getter produces round-trips when the culture does not
	        // change.
	        get => StartDateTime.ToString("dMMMyyyy H:mm:ss"); 
            set {
                // With a null provider the exact parse uses the current culture, so the month
                // abbreviation must match that culture's names.
                var pd = DateTime.TryParseExact(value, "dMMMyyyy H:mm:ss", null, System.Globalization.DateTimeStyles.None, out var dt); // works for Android
	            if (!pd) // works for iOS and fall-back for Android
		            DateTime.TryParse(value, out dt);

                // If both parses fail, dt stays default(DateTime), and the helper check decides
                // whether the previous StartDateTime and StartTime are kept.
                if(!DateTimeHelper.IsNullOrEmpty(dt)) { 
                    this.StartDateTime = dt;
                    // StartTime is ignored by SQLite and JSON, so this setter is the only place in
                    // this class that restores it after loading.
                    this.StartTime = dt.TimeOfDay;
                    
                }
            }
        }

        [JsonIgnore, Ignore]
        public string EndDateTimeString => EndDateTime.ToString("dMMMyyyy H:mm:ss");
        /// <summary>
        /// For example, StartTime 23:30 with Duration 60 gives EndTime 24:30, which adds onto the
        /// date as 00:30 on the following day.
        /// </summary>
        [JsonIgnore, Ignore]
        public DateTime EndDateTime => StartDateTime.Date.Add(EndTime);
        [JsonIgnore, Ignore]
        public TimeSpan EndTime => StartTime.Add(new TimeSpan(0, Duration, 0));

        public string Location { get; set; }

        /// <summary>
        /// Duration is in whole minutes, since it is used as the minutes argument of the TimeSpan.
        /// </summary>
        public int Duration { get; set; }

        public string AppointmentDetail { get; set; }
    }
}
