/*
 * Pairs a set of substrings with one replacement string, plus a ShouldEvaluate check that gates
 * ShouldReplace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.Portable.Models.Forms
{
    public class HrefReplacement
    {
        public List<string> Replace { get; set; }
        public string With { get; set; }
        public Func<bool> ShouldEvaluate { get; set; } = () => { return true; };
        /// <summary>
        /// Returns false for null or empty content, or when ShouldEvaluate returns false. Otherwise
        /// it is true if the content contains any Replace entry, matched case-sensitively.
        /// </summary>
        public bool ShouldReplace(string content)
        {
            var shouldReplace = false;
            if (!string.IsNullOrEmpty(content) && ShouldEvaluate())
            {
                shouldReplace = Replace.Any(a => content.Contains(a));
            }
            return shouldReplace;
        }

        /// <summary>
        /// Does not consult ShouldEvaluate. Entries are applied in list order to the running
        /// result, so text produced by one replacement can be matched by a later entry.
        /// </summary>
        public string ReplaceContent(string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                foreach (var replaceHref in Replace)
                {
                    if (content.Contains(replaceHref))
                    {
                        content = content.Replace(replaceHref, With);
                    }
                }
            }
            return content;
        }
    }
}
