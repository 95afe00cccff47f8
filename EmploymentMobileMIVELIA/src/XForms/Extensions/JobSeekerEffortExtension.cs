/*
 * Maps job-application and job-search-effort records between two sets of model shapes.
 * ApplicationHistory and JobApplication records convert into ExternalApplication or
 * ApplicationHistory. The generic JobseekerEffort converts both ways, either to a job-count form
 * (JobSearchEffortv2) or to a points form (PointsEffort). The methods share no state, so they can
 * be called in any order. A round trip keeps only the fields that both sides carry, so values such
 * as banked points are not copied when an effort passes through JobSearchEffortv2.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using System;

namespace Employment.Mobile.MIVELIA.XForms.Extensions
{
	/// <summary>
	/// Every conversion returns a new, empty target for null input instead of null, so callers can
	/// always read the result's properties.
	/// </summary>
	public static class JobSeekerEffortExtension
	{
		/// <summary>
		/// Only part of the history is copied. AdvertisedBy, WorkType, RequirementTypeCode,
		/// CreatedByUser and the NLR and unsatisfactory-reason text are never set on the result, so
		/// they keep ExternalApplication's own defaults.
		/// </summary>
		public static ExternalApplication ToExternalApplication(this ApplicationHistory applicationHistory)
		{
			if (applicationHistory == null)
			{
				return new ExternalApplication();
			}
			// IsAdvertised is derived rather than copied. Any non-empty AdvertisedBy, even a
			// single space, gives true, while null or "" gives false. The Version byte array
			// becomes Base64 text: bytes 1, 2, 3 become "AQID", and a null array becomes an empty
			// string rather than null.
			return new ExternalApplication
			{
				ID = applicationHistory.ID,
                JobId = applicationHistory.JobID,
				ApplicationSentDate = applicationHistory.ApplicationSentDate,
				AgentName = applicationHistory.AgentName,
				OccupationCode = applicationHistory.OccupationCode,
				ContactName = applicationHistory.ContactName,
				AgentPhone = applicationHistory.AgentPhone,
                AgentEmail = applicationHistory.AgentEmailAddress,
				JobLocation = applicationHistory.JobLocation,
				JobTitle = applicationHistory.JobTitle,
                ApplicationMethod = applicationHistory.ApplicationMethod,
				Notes = applicationHistory.Notes,
                IsAdvertised = !string.IsNullOrEmpty(applicationHistory.AdvertisedBy),
                AdvertisedByCode = applicationHistory.AdvertisedByCode,
				WorkTypeCode = applicationHistory.WorkTypeCode,
                ResumeId = applicationHistory.ResumeID,
                CoverLetterId = applicationHistory.CoverLetterID,
                IsDuplicateApplication = applicationHistory.IsDuplicateApplication,

                EmployerContacted = applicationHistory.EmployerContacted,
				IsSavedToReEngagement = applicationHistory.IsSavedToReEngagement,
                UnSatisfactoryJobs = applicationHistory.UnsatisfactoryJobCount,
                Version = applicationHistory.Version == null ? string.Empty : Convert.ToBase64String(applicationHistory.Version)
			};
		}

		/// <summary>
		/// The evidence fields are copied from the application itself. The createdByUser,
		/// unsatisfactory and NLR values come from the caller.
		/// </summary>
		public static ApplicationHistory ToApplicationHistory(this JobApplication jobApplication, string createdByUser
			, int unSatisfactoryJobs, string unSatisfactoryReason, string nlrExplanation)
		{
			// Evidence is dereferenced for the title, job count and document id. If it is missing,
			// the result is the same empty object as for a null application.
			if (jobApplication == null || jobApplication.Evidence == null)
			{
				// Because nothing is copied into this empty object, the caller's createdByUser,
				// unsatisfactory and NLR values are dropped as well.
				return new ApplicationHistory();
			}
			// The application's contact, agent, job title and version fields are not carried into
			// the history. DocumentStoreGuid and EvidenceDocumentTitle are both read from the same
			// Evidence object.
			return new ApplicationHistory
			{
				ID = jobApplication.Id,
				ApplicationID = jobApplication.ApplicationId,
				EvidenceDocumentTitle = jobApplication.Evidence.DocumentName,
				NumberOfJobs = jobApplication.Evidence.NumberOfJobs,
				ApplicationSentDate = jobApplication.ApplicationSentDate,
				UnsatisfactoryJobCount = unSatisfactoryJobs,
				UnSatisfactoryReason = unSatisfactoryReason,
				IsSavedToReEngagement = jobApplication.IsSavedToReEngagement,
				Notes = jobApplication.Notes,
				CreatedByUser = createdByUser,
				NLRExplanation = nlrExplanation,
				ApplicationMethod = jobApplication.ApplicationMethod,
                DocumentStoreGuid = jobApplication.Evidence.DocumentId
			};
		}

		/// <summary>
		/// Unlike the ApplicationHistory overload, this one reads no Evidence, so only a null
		/// application gives an empty result.
		/// </summary>
		public static ExternalApplication ToExternalApplication(this JobApplication jobApplication, string createdByUser
			, int unSatisfactoryJobs, string unSatisfactoryReason, string nlrExplanation)
		{
			if (jobApplication == null)
			{
				return new ExternalApplication();
			}
			// Version is copied directly, with no Base64 step as in the ApplicationHistory
			// overload. IsAdvertised is taken from the application rather than derived from the
			// advertiser text. The caller's count and reason fill UnSatisfactoryJobs and
			// UnSatisfactoryReason, so passing 0 and null records no unsatisfactory jobs and no
			// reason.
			return new ExternalApplication
			{
				ID = jobApplication.Id,
				JobTitle = jobApplication.JobTitle,
				JobLocation = jobApplication.JobLocation,
				AgentName = jobApplication.AgentName,
				ContactName = jobApplication.ContactName,
				AgentPhone = jobApplication.AgentPhone,
				AgentEmail = jobApplication.AgentEmailAddress,
				ApplicationSentDate = jobApplication.ApplicationSentDate,
				ApplicationMethod = jobApplication.ApplicationMethod,
				Notes = jobApplication.Notes,
				CreatedByUser = createdByUser,
				NLRExplanation = nlrExplanation,
				Version = jobApplication.Version,
				OccupationCode = jobApplication.Occupation,
				JobId = jobApplication.JobId,
				WorkTypeCode = jobApplication.WorkTypeCode,
				WorkType = jobApplication.WorkType,
				IsAdvertised = jobApplication.IsAdvertised,
				AdvertisedBy = jobApplication.VacancyAdvertiser,
				ResumeId = jobApplication.ResumeCandidateDocumentId,
				CoverLetterId = jobApplication.CoverLetterCandidateDocumentId,
				AdvertisedByCode = jobApplication.VacancyAdvertiserTypeCode,
                IsDuplicateApplication = jobApplication.IsDuplicateApplication,

				EmployerContacted = jobApplication.EmployerContacted,
				RequirementTypeCode = jobApplication.RequirementTypeCode,
				UnSatisfactoryJobs = unSatisfactoryJobs,
				UnSatisfactoryReason = unSatisfactoryReason,
				IsSavedToReEngagement = jobApplication.IsSavedToReEngagement
			};
		}

		/// <summary>
		/// The generic Effort* fields become job counts: target, applied for and remaining map to
		/// JobsearchTarget, JobsAppliedFor and JobsRemaining.
		/// </summary>
		public static JobSearchEffortv2 ToJobSearchEffortv2(this JobseekerEffort jobseekerEffort)
		{
			if (jobseekerEffort == null)
			{
				return new JobSearchEffortv2();
			}
			// UnacceptableJobs and HasCurrentDiversificationRequirement carry over. BankedPoints,
			// NoLongerRequiredText, EffortHistory and IsPbasPeriod are not copied into this form.
			return new JobSearchEffortv2
			{
				IsCurrentApplicationPeriod = jobseekerEffort.IsCurrentApplicationPeriod,
				PreviousPeriodOpen = jobseekerEffort.PreviousPeriodOpen,
				StartDate = jobseekerEffort.StartDate,
				EndDate = jobseekerEffort.EndDate,
				JobsearchTarget = jobseekerEffort.EffortTarget,
				JobsAppliedFor = jobseekerEffort.EffortAppliedFor,
				JobsRemaining = jobseekerEffort.EffortRemaining,
				DaysRemaining = jobseekerEffort.DaysRemaining,
				DaysElapsed = jobseekerEffort.DaysElapsed,
				PeriodLength = jobseekerEffort.PeriodLength,
				UnacceptableJobs = jobseekerEffort.UnacceptableJobs,
				HasCurrentDiversificationRequirement = jobseekerEffort.HasCurrentDiversificationRequirement
			};
		}

		/// <summary>
		/// The same Effort* fields become points here. EffortAppliedFor maps to PointsReported.
		/// </summary>
		public static PointsEffort ToPointsEffort(this JobseekerEffort jobseekerEffort)
		{
			if (jobseekerEffort == null)
			{
				return new PointsEffort();
			}
			// UnacceptableJobs, HasCurrentDiversificationRequirement, EffortHistory and
			// IsPbasPeriod are not copied. A points effort converted back with ToJobseekerEffort
			// therefore needs hasHistory passed again to restore its history tag.
			return new PointsEffort
			{
				IsCurrentApplicationPeriod = jobseekerEffort.IsCurrentApplicationPeriod,
				PreviousPeriodOpen = jobseekerEffort.PreviousPeriodOpen,
				StartDate = jobseekerEffort.StartDate,
				EndDate = jobseekerEffort.EndDate,
				PointTarget = jobseekerEffort.EffortTarget,
				PointsReported = jobseekerEffort.EffortAppliedFor,
				PointsRemaining = jobseekerEffort.EffortRemaining,
				DaysRemaining = jobseekerEffort.DaysRemaining,
				DaysElapsed = jobseekerEffort.DaysElapsed,
				PeriodLength = jobseekerEffort.PeriodLength,
				BankedPoints = jobseekerEffort.BankedPoints,
				BankedPointsTotal = jobseekerEffort.BankedPointsTotal,
				PointsInformationBannerType = jobseekerEffort.PointsInformationBannerType,
				ActivationTasksDetails = jobseekerEffort.ActivationTasksDetails
			};
		}

		/// <summary>
		/// EffortHistory tags which kind of effort the generic object holds. Without history it is
		/// NoData, whatever the source. IsPbasPeriod is left at its default.
		/// </summary>
		public static JobseekerEffort ToJobseekerEffort(this JobSearchEffortv2 jobSearchEffortv2, bool hasHistory = false)
		{
			if (jobSearchEffortv2 == null)
			{
				// For null input the hasHistory flag is ignored too, so the result keeps
				// JobseekerEffort's default EffortHistory.
				return new JobseekerEffort();
			}
			// Only hasHistory decides EffortHistory; the source's own values are not consulted.
			// For example, ToJobseekerEffort(effort) with the default false gives NoHistory even
			// when JobsAppliedFor is 5, while passing true gives HasJSEHistory.
			return new JobseekerEffort
			{
				IsCurrentApplicationPeriod = jobSearchEffortv2.IsCurrentApplicationPeriod,
				PreviousPeriodOpen = jobSearchEffortv2.PreviousPeriodOpen,
				StartDate = jobSearchEffortv2.StartDate,
				EndDate = jobSearchEffortv2.EndDate,
				EffortTarget = jobSearchEffortv2.JobsearchTarget,
				EffortAppliedFor = jobSearchEffortv2.JobsAppliedFor,
				EffortRemaining = jobSearchEffortv2.JobsRemaining,
				DaysRemaining = jobSearchEffortv2.DaysRemaining,
				DaysElapsed = jobSearchEffortv2.DaysElapsed,
				PeriodLength = jobSearchEffortv2.PeriodLength,
				UnacceptableJobs = jobSearchEffortv2.UnacceptableJobs,
				HasCurrentDiversificationRequirement = jobSearchEffortv2.HasCurrentDiversificationRequirement,
				EffortHistory = (hasHistory ? EffortHistory.HasJSEHistory : EffortHistory.NoHistory)
			};
		}

		/// <summary>
		/// Points conversions always set IsPbasPeriod. Only this direction copies
		/// NoLongerRequiredText.
		/// </summary>
		public static JobseekerEffort ToJobseekerEffort(this PointsEffort pointsEffort, bool hasHistory = false)
		{
			if (pointsEffort == null)
			{
				// A null points effort gives a JobseekerEffort whose IsPbasPeriod and
				// EffortHistory stay at their defaults, because neither assignment below is
				// reached.
				return new JobseekerEffort();
			}
			// IsPbasPeriod is set to true whatever hasHistory is, so a points source is marked as
			// a points period even when tagged NoHistory. Passing true tags it HasPbasHistory,
			// which keeps it apart from the job-count HasJSEHistory. Banked points, banner type
			// and activation task details copy back directly.
			return new JobseekerEffort
			{
				IsCurrentApplicationPeriod = pointsEffort.IsCurrentApplicationPeriod,
				PreviousPeriodOpen = pointsEffort.PreviousPeriodOpen,
				StartDate = pointsEffort.StartDate,
				EndDate = pointsEffort.EndDate,
				EffortTarget = pointsEffort.PointTarget,
				EffortAppliedFor = pointsEffort.PointsReported,
				EffortRemaining = pointsEffort.PointsRemaining,
				DaysRemaining = pointsEffort.DaysRemaining,
				DaysElapsed = pointsEffort.DaysElapsed,
				PeriodLength = pointsEffort.PeriodLength,
				BankedPoints = pointsEffort.BankedPoints,
				BankedPointsTotal = pointsEffort.BankedPointsTotal,
				NoLongerRequiredText = pointsEffort.NoLongerRequiredText,
				PointsInformationBannerType = pointsEffort.PointsInformationBannerType,
				ActivationTasksDetails = pointsEffort.ActivationTasksDetails,
				EffortHistory = (hasHistory ? EffortHistory.HasPbasHistory : EffortHistory.NoHistory),
				IsPbasPeriod = true
			};
		}

	}
}
