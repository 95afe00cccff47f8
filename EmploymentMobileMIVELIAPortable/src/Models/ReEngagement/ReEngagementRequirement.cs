/*
 * Records one requirement made against a job seeker. It holds optional job-search,
 * job-application-report and points parts, audit fields, a status code and time, a type, a reason
 * and comments, and a flag for whether it was already rescheduled.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
	// Represents a ReEngagement Requirement that has been created against a Jobseeker
	public class ReEngagementRequirement
	{
		/// <summary>
		/// These three parts are separate references; nothing here requires exactly one of them to
		/// be set.
		/// </summary>
		public JobSearchRequirementReEngagement JobSearchRequirementReEngagement { get; set; }

		public EvidenceJobSearchRequirementPeriod ReengagementTypeJobApplicationReport { get; set; }

		public PointsReEngagementRequirement PointsReEngagementRequirement { get; set; }

		public DateTime? UpdatedOn { get; set; }

		public string UpdatedBy { get; set; }

		public DateTime? CreatedOn { get; set; }

		public string CreatedBy { get; set; }

		public long JobSeekerId { get; set; }

		public bool AlreadyRescheduledFlag { get; set; }

		public string ReEngagementTypeComments { get; set; }

		public string ReEngagementTypeReasonCode { get; set; }

		/// <summary>
		/// The status time is not nullable, unlike CreatedOn, UpdatedOn and ReEngagementDate, so an
		/// absent value reads as DateTime.MinValue.
		/// </summary>
		public DateTime ReEngagementStatusDateTime { get; set; }

		public string ReEngagementStatusCode { get; set; }

		public DateTime? ReEngagementDate { get; set; }

		public string ReEngagementType { get; set; }

		/// <summary>
		/// This id is an int here, while PointsReEngagementRequirement holds its own id as a long.
		/// </summary>
		public int ReEngagementRequirementId { get; set; }
	}
}
