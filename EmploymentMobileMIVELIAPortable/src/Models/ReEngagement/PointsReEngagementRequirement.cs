/*
 * Holds a points-based requirement's id and status code, its presence and banked-points flags, the
 * total points required and the activity credit count.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ReEngagement
{
	public class PointsReEngagementRequirement
	{
		public long ReEngagementRequirementId { get; set; }

		public string StatusCode { get; set; }

		public bool HasReEngagementRequirement { get; set; }

		public bool BankedPointsUsedFlag { get; set; }

		public int TotalRequiredPoints { get; set; }

		public int ReEngagementActivityCredits { get; set; }
	}
}
