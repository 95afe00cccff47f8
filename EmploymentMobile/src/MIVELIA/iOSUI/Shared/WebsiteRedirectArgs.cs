/*
 * Carries a title, a message, call-to-action text and a link, plus an optional date. These can be
 * filled through the full constructor or set property by property after the empty one.
 */
namespace Employment.Mobile.MIVELIA.iOSUI.Shared
{
    using Base.Portable;
    using System;

    public class WebsiteRedirectArgs
    {
        public WebsiteRedirectArgs()
        {

        }

        public WebsiteRedirectArgs(string title, string message, string ctaMessage, LinkItem ctaLink, DateTime? date = null)
        {
            this.Title = title;
            this.Message = message;
            this.CTAMessage = ctaMessage;
            this.CTALink = ctaLink;
            // Date is null when the caller omits it.
            this.Date = date;
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string CTAMessage { get; set; }

        public LinkItem CTALink { get; set; }

        public DateTime? Date { get; set; }
    }
}
