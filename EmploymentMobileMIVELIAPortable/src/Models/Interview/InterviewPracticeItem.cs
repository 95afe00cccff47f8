/*
 * Describes one interview practice resource: its URL, title and duration, the occupation codes and
 * industries it relates to, and whether it is recommended.
 */
using System.Collections.Generic;

namespace  Employment.Mobile.MIVELIA.Portable.Models.Interview
{
    public class InterviewPracticeItem
    {
        public IEnumerable<string> AnzscoCodes { get; set; }
        public IEnumerable<string> Industries { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Duration is kept as text, not as a number or TimeSpan.
        /// </summary>
        public string Duration { get; set; }
        public string Title { get; set; }
        public bool Recommended { get; set; }
    }
}
