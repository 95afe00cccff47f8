/*
 * Carries a compliance banner's text, dismissal settings and resource id, and says whether there
 * is any banner text to show.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
	public class ComplianceBanner
	{
		public string ResourceId { get; set; }

		public string DismissalSubType { get; set; }

		public bool CanDismiss { get; set; }

		public bool IsDismissed { get; set; }

		public string Title { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// Ignored by JSON and computed on each read: it is true when either Title or Message is
		/// non-empty, so a banner that has only a message still counts.
		/// </summary>
		[JsonIgnore]
		public bool HasComplianceBanner => !string.IsNullOrEmpty(Title) || !string.IsNullOrEmpty(Message);
	}
}
