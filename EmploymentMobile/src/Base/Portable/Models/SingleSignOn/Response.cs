/*
 * Holds the redirect URI returned by a single sign-on response.
 */
using System;

namespace Employment.Mobile.Base.Portable.Models.SingleSignOn
{
    public class Response
    {
        public Uri redirectUrl { get; set; }
    }
}
