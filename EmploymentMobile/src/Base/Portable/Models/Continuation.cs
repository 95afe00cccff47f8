using System;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable.Models
{
    //When a user clicks a is jobactive link in the app, this will remember what link the user was on. 
    //When the user taps yes we will navigate them to the exact place they were
    public class Continuation
    {
        public Uri Destination { get; set; } // Url of the web page we are trying to navigate to (essentially the link we were trying to click but haven't yet)
        public string Title { get; set; } // Title of the Page (for the activity log)
        public string Message { get; set; } // Use this to override the default message
        public AuthenticationMode AuthenticationMode { get; set; } // authentication requirement for this continuation.
        public PresentationMode PresentationMode { get; set; } // Specifies how the Continuation should be presented. (InAppModalBrowser, InAppTabOnMainPage)

        public Continuation(string jobActivePath,
            string title = "",
            string message = "",
            AuthenticationMode authenticationMode = AuthenticationMode.NotRequired,
            PresentationMode presentationMode = PresentationMode.InAppModalBrowser,
            bool shareCookies = false)
        {
            var url = $"https://{{{{{nameof(AppMetaData)}.{nameof(AppMetaData.Current)}.{nameof(AppMetaData.Current.JobActiveUrl)}}}}}/{jobActivePath}";
            url = HtmlHelper.PerformKnownUrlReplacements(url);
            // new Uri throws if the replaced text is not a valid absolute URL.
            Destination = new Uri(url);

            Title = title;
            Message = message;
            AuthenticationMode = authenticationMode;
            PresentationMode = presentationMode;
        }

        /// <summary>
        /// Json.NET uses this overload when deserialising, so a stored Destination is taken as it
        /// is and never rebuilt from a path.
        /// </summary>
        [JsonConstructor]
        public Continuation(Uri destination,
            string title = "",
            string message = "",
            AuthenticationMode authenticationMode = AuthenticationMode.NotRequired,
            PresentationMode presentationMode = PresentationMode.InAppModalBrowser,
            bool shareCookies = false)
        {
            Destination = destination;
            Title = title;
            Message = message;
            AuthenticationMode = authenticationMode;
            PresentationMode = presentationMode;
        }

        public static Continuation FromLinkItem(LinkItem linkItem)
        {
            var scheme = "sso://";
            var jobActivePath = linkItem.Name.Substring(scheme.Length);
            var url = $"https://{{{{{nameof(AppMetaData)}.{nameof(AppMetaData.Current)}.{nameof(AppMetaData.Current.JobActiveUrl)}}}}}/{jobActivePath}";
            url = HtmlHelper.PerformKnownUrlReplacements(url);
            var destination = new Uri(url);

            // Only the destination and title come from the link; message, authentication and
            // presentation keep their defaults.
            return new Continuation(
                destination,
                linkItem.Title
            );
        }
    }
}
