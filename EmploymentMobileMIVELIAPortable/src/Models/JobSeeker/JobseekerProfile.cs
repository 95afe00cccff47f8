/*
 * Holds a job seeker's profile: name and summary text, nullable facts such as years of experience,
 * qualification level and transport, and code lists for occupations, locations, tenures,
 * employment types and availability. It also holds collections of skills, licences, education,
 * work history and social profiles. The nullable values can be null, so an absent value stays
 * distinct from zero or false.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class JobseekerProfile
	{
		public decimal? YearsExperience { get; set; }

		public long JobseekerId { get; set; }

		public int? QualificationLevel { get; set; }

		public bool? HasTransport { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string AboutMe { get; set; }

		public DateTime? LastLogin { get; set; }

		public ProfileVisibility Visibility { get; set; }

		public IEnumerable<string> OccupationCodes { get; set; }

		public IEnumerable<string> LocationCodes { get; set; }

		public IEnumerable<string> TenureCodes { get; set; }

		public IEnumerable<string> EmploymentTypeCodes { get; set; }

		public IEnumerable<string> AvailableDayCodes { get; set; }

		public IEnumerable<string> AvailableTimeCodes { get; set; }

		public IEnumerable<Skill> Skills { get; set; }

		public IEnumerable<Licence> Licences { get; set; }

		/// <summary>
		/// Entered education entries, each with an id and an IsUpdated flag.
		/// AvailableEducationHistory below holds separate entries whose year and activity id are
		/// nullable.
		/// </summary>
		public IEnumerable<EducationHistory> EducationHistory { get; set; }

		public IEnumerable<AvailableEducationHistory> AvailableEducationHistory { get; set; }

		public IEnumerable<WorkHistory> WorkHistory { get; set; }

		public IEnumerable<AvailableWorkHistory> AvailableWorkHistory { get; set; }

		public IEnumerable<SocialProfile> SocialProfiles { get; set; }
	}
}
