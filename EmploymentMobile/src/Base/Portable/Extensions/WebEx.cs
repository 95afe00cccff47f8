using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;

namespace Employment.Mobile.Base.Portable.Extensions
{
    /// <summary>
    /// Case-insensitive URL matching against partial strings, and key-driven substring replacement
    /// in URLs.
    /// </summary>
    public static class WebEx
    {
        // URL does start with partial url value
        public static bool DoesUrlStartWithPartial(this string url, string partialUrl)
        {
            // A null or empty url never matches, whatever partial is passed.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            return url.ToLowerInvariant().StartsWith(partialUrl.ToLowerInvariant());
        }

        // URL does contain any partial url value
        public static bool DoesUrlMatchAnyPartial(this string url, List<string> partialUrls)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            // Lower case for all the things
            var urlLowered = url.ToLowerInvariant();
            // A null list gives no match rather than an exception.
            if (partialUrls == null)
            {
                return false;
            }

            // Check partial urls
            return partialUrls.Any(a => urlLowered.Contains(a.ToLowerInvariant()));
        }

        // Get Key for an instance of ReplacementUrl with a particular partial URL
        public static string GetKeyForMatchingUrlAnyPartial(string url, List<string> partialUrls)
        {
            // Returns an empty string, never null, so callers can test the result with
            // string.IsNullOrEmpty.
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            // Lower case for all the things
            var urlLowered = url.ToLowerInvariant();

            // Get Key for first match
            var matchedKey = partialUrls?.Where(a => urlLowered.Contains(a.ToLowerInvariant()))?.FirstOrDefault();

            // The first key in list order that occurs anywhere in the url wins. With keys ["api",
            // "api/v2"], the url "x/API/v2" returns "api".
            return matchedKey ?? string.Empty;
        }

        // Return value of specific cookie in a CookieContainer
        public static string GetCookie(this CookieContainer containers, Uri domain, string name)
        {
            // Names compare ordinally and case-sensitively. A missing cookie gives "" rather than
            // null.
            var cookie = containers.GetCookies(domain).Cast<Cookie>().FirstOrDefault(x => x.Name == name);
            return cookie == null ? "" : cookie.Value;
        }

        /// <summary>
        /// Wrapper method around the Key/Value replacements
        /// </summary>
        /// <param name="url">Current url</param>
        /// <returns>A new url that has had any required replacements made by key/value</returns>
        public static string PerformReplacementForUrl(Dictionary<string, KeyValuePair<string, string>> ReplacementUrls, string url)
        {
            // Should the url have the value with the key swapped out for the value?
            if (RequiresReplacementForUrl(ReplacementUrls, url))
            {
                // Get Key for partial match
                var key = GetKeyForMatchingUrlAnyPartial(url, ReplacementUrls.Keys.ToList());
                // Get value for matching Key
                var finalValue = ReplacementUrls[key];

                // Replace Key with Value in the url
                url = url.Replace(finalValue.Key, finalValue.Value);
                // string.Replace swaps every occurrence of the pair's Key, not just the first.
                Trace.WriteLine($"{nameof(WebEx)}.{nameof(PerformReplacementForUrl)}: Replaced {finalValue.Key} with {finalValue.Value}, Url now {url}");
            }

            // The url comes back unchanged when no key matches or the url lacks the pair's Key.
            return url;
        }

        /// <summary>
        /// Wrapper method to check if the url needs to have parts replaced, base on a matching key with the url, then confirm
        /// that the Value belongs to the Url
        /// </summary>
        /// <param name="url">Current url</param>
        /// <returns>Is there a replacement string for the url</returns>
        public static bool RequiresReplacementForUrl(Dictionary<string, KeyValuePair<string, string>> ReplacementUrls, string url)
        {
            // Two conditions must hold. A key must match case-insensitively, and that entry's own
            // Key must occur in the url. The second test is a case-sensitive Contains, so "/Old/"
            // does not satisfy a Key of "/old/".
            if (ReplacementUrls != null)
            {
                // Get Key for partial match
                var key = GetKeyForMatchingUrlAnyPartial(url, ReplacementUrls.Keys.ToList());
                if (!string.IsNullOrEmpty(key))
                {
                    // Get value for matching Key
                    var finalValue = ReplacementUrls[key];
                    // Check that the URL contains the Value?
                    if (url.Contains(finalValue.Key))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
