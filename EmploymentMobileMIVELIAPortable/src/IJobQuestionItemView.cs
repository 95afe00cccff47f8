/*
 * One question row: the question text, a list of response strings and the current response as a
 * string.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobQuestions;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobQuestionItemView
    {
        string QuestionText { get; set; }

        List<string> Responses { get; set; }

        string CurrentResponse { get; set; }
    }
}
