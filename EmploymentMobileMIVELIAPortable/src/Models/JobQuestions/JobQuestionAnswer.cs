/*
 * One answer to a job question; Newtonsoft.Json writes the first three members as answerId,
 * questionId and answer, and leaves answer out when it is null.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobQuestions
{
    public class JobQuestionAnswer
    {
        [JsonProperty("answerId")]
        public long AnswerId { get; set; }

        [JsonProperty("questionId")]
        public long QuestionId { get; set; }

        [JsonProperty("answer", NullValueHandling = NullValueHandling.Ignore)]
        public string Answer { get; set; }

        public string AnswerText { get; set; }
        public string AnswerOptionCode { get; set; }
    }
}
