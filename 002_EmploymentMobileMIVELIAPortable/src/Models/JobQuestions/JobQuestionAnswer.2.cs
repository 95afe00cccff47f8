namespace Employment.Mobile.MIVELIA.Portable.Models.JobQuestions
{
    /// <summary>
    /// AnswerText holds free text and AnswerOptionCode holds a chosen option.
    /// </summary>
    public class JobQuestionAnswer
    {
        public long QuestionId { get; set; }
        public string AnswerText { get; set; }
        public string AnswerOptionCode { get; set; }
    }
}
