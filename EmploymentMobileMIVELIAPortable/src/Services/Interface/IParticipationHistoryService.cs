/*
 * Declares participation history and compliance access. History loads first, then pages through
 * LoadMoreEvents guided by the settable HasMore flag. Other members read compliance status,
 * characteristics and information, and build view models. Further helpers derive a dismissal id, a
 * dismissal date and a banner image from a ComplianceStatus.
 */
using System;
using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Digital;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface {
	public interface IParticipationHistoryService {
		bool HasMore { get; set; }
		Task<ParticipationHistoryViewModel> GetParticipationHistory();
		Task<ComplianceStatus> GetComplianceStatusAsync();
		Task<ComplianceCharacteristics> GetComplianceCharacteristics();
		Task<ListResult<ParticipationHistoryItem>> LoadMoreEvents();
		NonComplianceViewModel GetParticipationDetailsViewModel(ParticipationHistoryItem nonComplianceEvent);
		/// <summary>
		/// Every parameter is optional, with null or false as its default, so callers can pass only
		/// the data they already hold.
		/// </summary>
		Task<ComplianceStatusViewModel> GetComplianceStatusViewModel(
			ComplianceStatus complianceStatus = null,
			ParticipationHistoryViewModel participationHistory = null,
			DigitalJobSeekerInfo digitalJobSeekerInfo = null,
			ReEngagement reEngagement = null,
			bool hasJobPlanPending = false);
		Task<string> GetComplianceInformation();
		string GetDismissalIdForComplianceStatus(ComplianceStatus complianceStatus, ReEngagement reEngagement);
		/// <summary>
		/// Returns a DateTime value rather than a TimeSpan.
		/// </summary>
		DateTime GetDismissalDurationForComplianceStatus(ComplianceStatus complianceStatus, ReEngagement reEngagement);
		string GetComplianceBannerImage(ComplianceStatus complianceStatus);
	}
}
