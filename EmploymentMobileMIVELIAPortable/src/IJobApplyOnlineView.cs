/*
 * Online application form that pairs contact values with include flags, and also carries consent
 * flags, document choices and answers to job questions.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobQuestions;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobApplyOnlineView
    {
        string JobID { set; get; }

        string JobName { set; get; }

        string JobLocation { set; get; }

        /// <summary>
        /// Each contact value has its own Include flag, which the presenter reads separately from
        /// the value.
        /// </summary>
        string JobseekerName { set; get; }
        bool IncludeJobseekerName { set; get; }

        string HomePhone { set; get; }
        bool IncludeHomePhone { set; get; }

        string OtherPhone { set; get; }
        bool IncludeOtherPhone { set; get; }

        string MobilePhone { set; get; }
        bool IncludeMobilePhone { set; get; }

        string Email { set; get; }
        bool IncludeEmail { set; get; }

        bool ConditionOfUse { set; get; }

        bool Privacy { set; get; }

        bool IsProfileVisible { set; get; }

        bool IncludeCareerProfile { set; get; }

        /// <summary>
        /// As on the email form, the options are written and only the selected indexes are read
        /// back.
        /// </summary>
        string[] ResumeList { set; }

        int SelectedResumeIndex { get; }

        string[] CoverLetterList { set; }

        int SelectedCoverLetterIndex { get; }
        List<JobQuestion> Questions { set; }
        /// <summary>
        /// Keyed by JobQuestion objects, so lookups need the same instances as in Questions unless
        /// JobQuestion defines its own equality.
        /// </summary>
        Dictionary<JobQuestion, List<Base.Portable.AdwCode>> AnswerCodeTable { set; get; }
        /// <summary>
        /// Read-only here; the view decides whether a resume counts as selected.
        /// </summary>
        bool IsResumeSelected { get; }
    }
}
