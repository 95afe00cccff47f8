/*
 * Bundles a job's questionnaire with its questions and the answers given, plus the job,
 * questionnaire, application and employer history ids that link them.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobQuestions;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobQuestionnaire
    {
        public long JobID { get; set; }
        public long QuestionnaireID { get; set; }
        public long ApplicationID { get; set; }
        public long ApplicationEmployerHistoryId { get; set; }

        public List<JobQuestion> Questions { get; set; }
        public List<JobQuestionAnswer> Answers { get; set; }
    }
}
