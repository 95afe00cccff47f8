/*
 * One job question: its id, text, type code, answer-set code and a string-to-string map of answer
 * orders.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobQuestions
{
    public class JobQuestion
    {
        public long QuestionId { get; set; }
        public string QuestionText { get; set; }
        public string QuestionTypeCode { get; set; }
        public string AnswerSetCode { get; set; }
        /// <summary>
        /// Null until it is set; the meaning of the keys and values is not defined here.
        /// </summary>
        public Dictionary<string, string> AnswerOrders { get; set; }
    }
}
