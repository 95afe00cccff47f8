/*
 * Mirrors one internship agreement with its status, parties, dates, expected weekly hours and
 * maximum payable amount, as settable properties with no checks between them.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
	public class InternshipAgreement
	{
		public int AgreementId { get; set; }

		public int AgreementReferralId { get; set; }

		public string AgreementStatusCode { get; set; }

		public DateTime AgreementStatusDate { get; set; }

		public string AgreementTypeCode { get; set; }

		public string EmployerAbn { get; set; }

		/// <summary>
		/// This is nullable, unlike JobSeekerId, so an agreement can have no employer id.
		/// </summary>
		public long? EmployerId { get; set; }

		public string EmployerName { get; set; }

		public DateTime EndDate { get; set; }

		public string EndReasonCode { get; set; }

		/// <summary>
		/// As a byte, expected weekly hours can only range from 0 to 255.
		/// </summary>
		public byte ExpectedHoursPerWeek { get; set; }

		public long JobSeekerId { get; set; }

		public int? MasterAgreementId { get; set; }

		/// <summary>
		/// Decimal keeps the money amount exact, where a floating type would round.
		/// </summary>
		public decimal MaximumAmountPayable { get; set; }

		public string OrgCode { get; set; }

		public DateTime OriginalApprovalDate { get; set; }

		public string ReapprovalCode { get; set; }

		public DateTime SignatorySentDate { get; set; }

		public string SiteCode { get; set; }

		public DateTime StartDate { get; set; }

		public long? VacancyReferralId { get; set; }

		public string JskSignatoryStatusCode { get; set; }

		public string EmpSignatoryStatusCode { get; set; }

		public bool HasEvaluationFeedback { get; set; }
		public DateTime SystemDateTime { get; set; }
	}
}
