/*
 * Fetches jobseeker messages from the server and turns them into UI models. The list model gives
 * one item per message and keeps the message itself on each item. The banner model is built from a
 * single message. Its icon and colour are chosen by message type, and its description may end with
 * an HTML anchor whose target depends on the link type. Building a banner for a single-view
 * message also sets the jobseeker service's dashboard cache flag as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Newtonsoft.Json;
using Serilog;
using Employment.Mobile.SystemPortable;
using System.Net;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobseekerMessageService : BaseService, IJobseekerMessageService
    {

        /// <summary>
        /// Resolved through the service factory on each access rather than held in a field.
        /// </summary>
        private IJobSeekerService _jobseekerService => ServiceFactory.Resolve<IJobSeekerService>();

        public async Task<List<JobseekerMessage>>GetJobseekerMessages()
        {
            Log.Verbose("JobseekerMessageService.GetJobseekerMessages");
            // Relative endpoint path; the inherited Get performs the request and deserialises the
            // response into the list.
            return await Get<List<JobseekerMessage>>("Jobseeker/alljobseekermessages");
        }

        public async Task<GenericList> GetGenericListModel()
        {
            var result = new GenericList()
            {
                Title = "Important Messages",
                HasSeperator = true
            };
            var genericListData = new List<GenericListItem>();
            var jobseekerMessages = await GetJobseekerMessages();
            // A null or empty response still yields a list model with an empty Items list rather
            // than null.
            if (jobseekerMessages != null && jobseekerMessages.Any())
            {
                foreach (var jobseekerMessage in jobseekerMessages)
                {
                    var genericListItem = new GenericListItem()
                    {
                        Title = jobseekerMessage.Title,
                        Description = jobseekerMessage.Description,
                        UserData = jobseekerMessage,
                        UserDataType = typeof(JobseekerMessage),
                        DescriptionColor = "#999999",
                        TitleColor = "#191919"
                    };
                    genericListData.Add(genericListItem);
                }
            }
            result.Items = genericListData;
            return result;
        }

        public GenericBanner GetGenericBannerModel(JobseekerMessage jobseekerMessage)
        {
            if (jobseekerMessage != null)
            {
                // This flag is set before the banner is built, so the cache update is requested
                // whether or not the banner is ever shown.
                if (jobseekerMessage.SingleView)
                {
                    _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerMessage;
                }
                var result = new GenericBanner()
                {
                    Icon = GetMessageIcon(jobseekerMessage.MessageType),
                    IsDismissable = jobseekerMessage.IsDismissable,
                    BannerTitle = jobseekerMessage.Title,
                    BannerDescription = GetDescriptionForJobseekerMessage(jobseekerMessage),
                    IconColorHex = GetIconColor(jobseekerMessage.MessageType),
                    AccessibleTextForDismiss = "Dismiss message banner",
                    BannerType = "JobseekerMessage"
                };
                return result;
            }
            // A null message gives a null banner and changes no cache state.
            return null;
        }

        private string GetMessageIcon(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.Information:
                    // The icon is a one-character string built from a code point; Emergency and
                    // Warning share the same character, and any other type gets an empty string.
                    return ((char)0xF05A).ToString();
                case MessageType.Success:
                    return ((char)0xF05D).ToString();
                case MessageType.Emergency:
                case MessageType.Warning:
                    return ((char)0xF071).ToString();
                default:
                    return string.Empty;
            }
        }

        private string GetIconColor(MessageType messageType)
        {
            switch (messageType)
            {
                case Employment.Mobile.MIVELIA.Portable.Models.DashboardItems.MessageType.Information:
                    return "#3796F3";
                case Employment.Mobile.MIVELIA.Portable.Models.DashboardItems.MessageType.Success:
                    return "#128607";
                case Employment.Mobile.MIVELIA.Portable.Models.DashboardItems.MessageType.Emergency:
                    return "#B3143A";
                case Employment.Mobile.MIVELIA.Portable.Models.DashboardItems.MessageType.Warning:
                    return "#FFBF00";
                default:
                    // Any unlisted type falls back to the same colour as Information.
                    return "#3796F3";
            }
        }

        private string GetDescriptionForJobseekerMessage(JobseekerMessage jobseekerMessage)
        {
            var result = jobseekerMessage.Description;
            var linkResult = string.Empty;
            // Any link type not handled below leaves linkResult empty, so the description is
            // returned unchanged.
            switch (jobseekerMessage.AppActionLinkType)
            {
                case AppActionLinkType.ExternalLink:
                    linkResult = jobseekerMessage.LinkContent;
                    break;
                case AppActionLinkType.Content:
                    // The link content is HTML-encoded and wrapped with the title, then the
                    // wrapper is serialised to JSON and URL-encoded as the html query parameter.
                    // The whole page therefore travels inside the link; for example, content "a&b"
                    // becomes "a&amp;b" inside the JSON before URL encoding.
                    var htmlContent = new HtmlContent()
                    {
                        Title = jobseekerMessage.Title,
                        Content = WebUtility.HtmlEncode(jobseekerMessage.LinkContent),
                        HtmlContentIsEncoded = true,
                    };
                    linkResult = Constants.HtmlAppPageNavigationPreface + "XamarinWebPage?html=" + WebUtility.UrlEncode(JsonConvert.SerializeObject(htmlContent));
                    break;
                case AppActionLinkType.InternalPage:
                    linkResult = Constants.HtmlAppPageNavigationPreface + jobseekerMessage.LinkContent;
                    break;
            }
            if (!string.IsNullOrEmpty(linkResult))
            {
                // For example, description "Update" with an external link X and no link text gives
                // "Update. <a href='X'>More information</a>"; the description and link text are
                // inserted without encoding.
                var linkText = string.IsNullOrEmpty(jobseekerMessage.LinkText) ? "More information" : jobseekerMessage.LinkText;
                result = result + ". <a href='" + linkResult + "'>" + linkText + "</a>";
            }
            return result;
        }
    }
}
