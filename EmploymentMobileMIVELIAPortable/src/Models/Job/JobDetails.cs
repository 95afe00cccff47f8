/*
 * Extends a job listing with the fuller fields of a single vacancy, such as salary, coordinates,
 * address and how-to-apply details, and keeps all of Job's stored and derived properties.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Job
{
	public class JobDetails : Job
	{
		public bool IsInternship { get; set; }

		public string Salary { get; set; }

		public string HoursDesc { get; set; }

		public int NumPos { get; set; }

		public string Source { get; set; }

		public string Options { get; set; }

		public DateTime LastModified { get; set; }

		public string EmpRef { get; set; }

		public string SpecialVacType { get; set; }

		public string HowToApplyCode { get; set; }

		public string HTADescription { get; set; }

		public float Lat { get; set; }

		public float Long { get; set; }

		public string OccupationCode { get; set; }

		public string MyFutureCode { get; set; }

		public string PostCode { get; set; }

		public string StreetAddress { get; set; }

		public string EmployerWebUrl { get; set; }

		public string AgentEmailAddr { get; set; }

		public string HostName { get; set; }

		public string BrokerName { get; set; }

		/// <summary>
		/// Reads JobAge.IsNew, so each access builds a fresh JobAge. The result is true when the
		/// rounded day count is 1 or less.
		/// </summary>
		[JsonIgnore]
		public bool NewJob { get { return JobAge.IsNew; } }
	}
}
