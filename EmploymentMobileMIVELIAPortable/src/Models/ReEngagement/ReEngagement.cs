/*
 * Summarises a current requirement: whether one exists, the target, met and required counts,
 * whether suspension was confirmed, and the related ReEngagementRequirementSeries.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
	public class ReEngagement
	{
		public bool HasCurrentReengagementRequirement { get; set; }

		public int ReengagementTarget { get; set; }

		public int ReengagementMet { get; set; }

		public int ReengagementRequirement { get; set; }

		public bool SuspensionConfirmed { get; set; }

		public ReEngagementRequirementSeries ReEngagementRequirementSeries { get; set; }
	}
}
