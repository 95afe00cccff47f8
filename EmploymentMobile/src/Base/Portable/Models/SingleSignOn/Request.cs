/*
 * Wraps the URI of a single sign-on request.
 */
using System;

namespace Employment.Mobile.Base.Portable.Models.SingleSignOn
{
    public class Request
    {
        public Uri url { get; set; }

        public Request(Uri uri)
        {
            url = uri;
        }
    }
}
