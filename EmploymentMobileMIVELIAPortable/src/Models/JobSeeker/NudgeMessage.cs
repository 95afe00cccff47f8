/*
 * Holds a message's title, content and link text, with a resource id and an AppActionLinkType
 * value from the dashboard models.
 */
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class NudgeMessage
	{
		public string Title { get; set; }

		public string Content { get; set; }

		public string ResourceId { get; set; }

		public string LinkContent { get; set; }

		public AppActionLinkType AppActionLinkType { get; set; }
	}
}
