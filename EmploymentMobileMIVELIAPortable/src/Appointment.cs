/*
 * Models one appointment for SQLite storage, keyed by PrimaryId, and for JSON exchange. Fields
 * marked Ignore travel in JSON but are not stored. The start time travels as a string: setting
 * StartDateTimeString parses it and fills StartDateTime and StartTime, and reading it formats
 * StartDateTime back. IsSameAppointment compares category, duration and start instant to match an
 * incoming item against this one.
 */
using System;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.MIVELIA.Portable
{
	public class Appointment
	{
		#region Public Properties

        [PrimaryKey]
		public long PrimaryId { get; set; }

	    public long? Id { get; set; }

		public string Category { get; set; }

		public string Type { get; set; }

        public string Employer { get; set; }

		public string Location { get; set; }

		public int Duration { get; set; }

		public string NotificationMethod { get; set; }

		public string AppointmentDetail { get; set; }

        public string AppointmentReasonDetail { get; set; }

        public bool IsRecurring { get; set; }

        [JsonProperty("NotificationDate")]
        [Ignore]
        public string NotificationDateString { get; set; }

        [Ignore]
        public float? Latitude { get; set; }

        [Ignore]
        public float? Longtitude { get; set; }

        [Ignore]
        [JsonProperty("Contact")]
        public string ContactName { get; set; }

        [Ignore]
	    public string Format { get; set; }

        [Ignore]
        public string Title { get; set; }

        [Ignore]
        public string ContactPhone { get; set; }

        [Ignore]
        public string Result { get; set; }

        [Ignore]
        public string Reason { get; set; }

        [Ignore]
        public string Notes { get; set; }

        [Ignore]
        public string CreationMethod { get; set; }

        [Ignore]
        public bool IsCompellable { get; set; }

        [Ignore]
        public long Timestamp { get; set; }

        [JsonProperty("StartDateTime")]
		public string StartDateTimeString
		{
			// Reading uses the same pattern the setter tries first, so a value written here parses
			// back. For example, 5 March 2021 14:05 gives "5Mar2021 14:05:00", with the month
			// abbreviation taken from the current culture.
			get { return StartDateTime.ToString("dMMMyyyy H:mm:ss"); }
			set
			{
			    DateTime dateValue;
                // If the exact pattern fails, a general parse is tried. When both fail, dateValue
                // holds DateTime.MinValue, and only values that pass the DateTimeHelper check
                // below are stored.
                if (!DateTime.TryParseExact(value, "dMMMyyyy H:mm:ss", null, System.Globalization.DateTimeStyles.None, out dateValue))
                {
                    DateTime.TryParse(value, out dateValue);
                }

				if (!DateTimeHelper.IsNullOrEmpty(dateValue))
				{
					// StartTime stays in step with StartDateTime only through this setter; setting
					// StartDateTime directly leaves StartTime as it was.
					StartDateTime = dateValue;
					StartTime = dateValue.TimeOfDay;
				}
			}
		}

		[JsonIgnore]
		[Ignore]
		public DateTime StartDateTime { get; set; }

		[JsonIgnore]
		[Ignore]
		public TimeSpan StartTime { get; set; }

		[JsonIgnore]
		public string DeviceEventId { get; set; }

	    [JsonIgnore]
	    [Ignore]
	    public bool IsDetailVisible { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// This is a match when syncItem's Id is zero or negative, or equal to this Id (a null Id
        /// passes only if this Id is also null). Its Category must also be non-null and equal, with
        /// equal Duration and the exact same StartDateTime. For example, Id 0 with matching fields
        /// counts as the same appointment.
        /// </summary>
        public bool IsSameAppointment(Appointment syncItem)
	    {
            if (syncItem.Id <= 0 ||
                syncItem.Id == Id)
            {
                if (syncItem.Category != null && 
                    syncItem.Category.Equals(Category) &&
                    syncItem.Duration == Duration)
                {
                    return syncItem.StartDateTime.CompareTo(StartDateTime) == 0;
                }
            }

	        return false;
	    }

        #endregion
    }
}
