using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.Portable
{
    public static class BaseExtensions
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
    }
}
