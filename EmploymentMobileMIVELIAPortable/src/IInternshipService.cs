/*
 * Asynchronous internship operations: vacancy search and lookup, agreement listing, PDF download,
 * approval, feedback, eligibility and a GenericList form.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Forms;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IInternshipService
    {
        /// <summary>
        /// When only lat, lon and radius are given, the call asks for page 1 with a page size of
        /// 200.
        /// </summary>
        Task<JobList> SearchVacancies(float lat, float lon, int radius, string industryCode = "", string occupationCode = "", int pageNumber = 1,  int pageSize = 200);

        /// <summary>
        /// The same long vacancy ID can be fetched as JobDetails here or as VacancyResult with
        /// GetVacancyAsVacancyResult.
        /// </summary>
        Task<Employment.Mobile.MIVELIA.Portable.Models.Job.JobDetails> GetVacancy(long vacancyId);

        Task<List<InternshipAgreement>> GetInternshipAgreements();

        Task<DownloadFile> GetInternshipAgreementPDF(string tempFileName, string agreementReferralId);

        /// <summary>
        /// Returns a nullable bool, so callers must treat null as a third outcome besides true and
        /// false; the eligibility check does the same.
        /// </summary>
        Task<bool?> ApproveInternshipAgreement(string agreementReferralId);

        Task<bool?> IsJskEligibleForInternship();

        Task<List<AgreementInternshipFeedbackItem>> GetInternshipAgreementFeedbackItems(string agreementReferralId);

        Task<AgreementInternshipFeedbackItem> PostInternshipFeedback(AgreementInternshipFeedbackItem agreementInternshipFeedbackItem);
        Task<GenericList> GetGenericInternshipListModel(JobSearchCriteria searchCriteria);
        Task<Employment.Mobile.MIVELIA.Portable.Models.Vacancy.VacancyResult> GetVacancyAsVacancyResult(long vacancyId);
    }

}
