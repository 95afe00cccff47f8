/*
 * Online application request: flags for which contact details to include, resume, cover letter and
 * questionnaire ids, and JobQuestionAnswer entries; Answers stays null until assigned.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.Portable.Models.JobQuestions;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class JobApplyOnline
    {
        public string RequirementTypeCode { get; set; }

        public long JobID { get; set; }

        public bool IncludeEmail { get; set; }

        public bool IncludeHomePhone { get; set; }

        public bool IncludeOtherPhone { get; set; }

        public bool IncludeMobilePhone { get; set; }

        public bool IncludeCareerProfile { get; set; }

        /// <summary>
        /// Non-nullable, so an unassigned id reads as 0.
        /// </summary>
        public long ResumeID { get; set; }

        public long CoverLetterID { get; set; }

        public long QuestionnaireID { get; set; }

        public List<JobQuestionAnswer> Answers { get; set; }
    }
}
