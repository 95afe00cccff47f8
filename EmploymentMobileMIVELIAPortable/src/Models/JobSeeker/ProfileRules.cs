/*
 * Holds the limits and defaults for editing a profile: maximum counts for employment, education,
 * skills, top skills, referees, licences, locations and occupations, plus the default job alert
 * method and frequency, availability and tenure types.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models.JobSeeker;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class ProfileRules
	{
		public string DefaultJobAlertMethod { get; set; }
		public string DefaultJobAlertFrequency { get; set; }
		public IEnumerable<AvailabilityItem> DefaultAvailability { get; set; }
		public IEnumerable<string> DefaultTenureTypes { get; set; }
		public int MaxEmploymentItems { get; set; }
		public int MaxEducationItems { get; set; }
		public int MaxSkills { get; set; }
		public int MaxTopSkills { get; set; }
		public int MaxReferees { get; set; }
		public int MaxLicences { get; set; }
		public int MaxLocations { get; set; }
		public int MaxOccupations { get; set; }
		/// <summary>
		/// Picture limits are keyed by a string, so each key can have its own maximum.
		/// </summary>
		public Dictionary<string, int> MaxPictures { get; set; }
	}
}
