/*
 * Pairs a sequence of interview practice items with a total count.
 */
using System.Collections.Generic;

namespace  Employment.Mobile.MIVELIA.Portable.Models.Interview
{
    public class InterviewPractice
    {
        public IEnumerable<InterviewPracticeItem> InterviewPracticeItems { get; set; }

        /// <summary>
        /// Stored separately and not derived from InterviewPracticeItems.
        /// </summary>
        public int TotalCount { get; set; }
    }
}
