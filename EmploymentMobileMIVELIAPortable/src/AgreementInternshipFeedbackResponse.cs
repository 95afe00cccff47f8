/*
 * Holds one question code and response code pair, with the question's text, for an internship
 * feedback item.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
	public class AgreementInternshipFeedbackResponse
	{
		public int AggreementInternshipFeedbackId { get; set; }

		public string QuestionCode { get; set; }

		public string ResponseCode { get; set; }

		public string QuestionDescription { get; set; }
	}
}
