/*
 * Carries one internship feedback item and its question responses as plain settable properties,
 * with nothing computed or checked here.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
	public class AgreementInternshipFeedbackItem
	{
		public int AgreementInternshipFeedbackItemId { get; set; }

		public int AgreementReferralId { get; set; }

		public string FeedbackTypeCode { get; set; }

		public string FeedbackStatusCode { get; set; }

		public bool IsExpired { get; set; }

		public string EmployerName { get; set; }

		public string Comments { get; set; }

		/// <summary>
		/// This may be null, because the class never creates the list.
		/// </summary>
		public IList<AgreementInternshipFeedbackResponse> Responses { get; set; }

		public string OptimisticConcurrencyCheckValue { get; set; }
	}
}
