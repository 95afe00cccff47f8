using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.Portable.Helpers
{
    /// <summary>
    /// Extensions used by the portable logic and both UI layers; they live in the namespace those
    /// callers already import.
    /// </summary>
    public static class BaseHelperExtensions
    {
        /// <summary>
        /// True for no value or a zero duration.
        /// </summary>
        public static bool IsNullOrEmpty(this TimeSpan? timeSpan)
        {
            return !timeSpan.HasValue || timeSpan.Value == TimeSpan.Zero;
        }

        /// <summary>
        /// The descriptions of the codes.
        /// </summary>
        public static List<string> ToListString(this List<AdwCode> codes)
        {
            return codes?.Select(code => code.ToString()).ToList();
        }

        /// <summary>
        /// True when the two values differ by no more than precision.
        /// </summary>
        public static bool AlmostEquals(this double value, double other, double precision = 1e-07)
        {
            return Math.Abs(value - other) <= precision;
        }

        public static bool AlmostEquals(this float value, float other, float precision = 1e-07f)
        {
            return Math.Abs(value - other) <= precision;
        }

        /// <summary>
        /// True for no value or the unset DateTime.
        /// </summary>
        public static bool IsNullOrEmpty(this DateTime? dateTime)
        {
            return !dateTime.HasValue || dateTime.Value == default(DateTime);
        }

        /// <summary>
        /// Counts the words of a text split at separator, a word longer than longWordLength
        /// counting once for each longWordLength characters (so long words fill a line as several
        /// would). Null or empty text has 0 words.
        /// </summary>
        public static int WordCount(this string text, string separator, int longWordLength)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            int count = 0;
            foreach (var word in text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                count += longWordLength > 0 ? (word.Length + longWordLength - 1) / longWordLength : 1;
            }
            return count;
        }

        /// <summary>
        /// True when the job seeker takes part in a digital service: any type but Undefined and
        /// None (not online servicing).
        /// </summary>
        public static bool IsDigitalType(this DigitalType digitalType)
        {
            return digitalType != DigitalType.Undefined && digitalType != DigitalType.None;
        }
    }
}
