/*
 * Groups a list of requirements with flags for outstanding events and an outstanding capability
 * interview, an optional CIRequirementDate, a count of non-compliance events and a demerit count.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
	public class ReEngagementRequirementSeries
	{
		public List<ReEngagementRequirement> ReEngagementRequirements { get; set; }

		public bool OutstandingEvents { get; set; }

		public bool OutstandingCapabilityInterview { get; set; }

		public DateTime? CIRequirementDate { get; set; }

		public int TotalCountNonComplianceEvent { get; set; }

		public int DemeritCount { get; set; }
	}
}
