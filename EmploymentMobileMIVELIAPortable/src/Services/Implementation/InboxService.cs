/*
 * Fetches a job seeker's inbox and other message sets from the web service, and turns the inbox
 * into a sortable, pull-to-refresh list model for display. Every request is built from the
 * client's base URI plus an inbox path and query string. GetGenericList gets its items from
 * GetGenericListItems, which calls GetJobSeekerInbox for page 1 with 50 messages, maps each
 * message to a list item and sorts the items newest first. The clearCache flag is passed down that
 * chain unchanged until it reaches the request.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class InboxService : IInboxService
    {
        /// <summary>
        /// Resolved from ServiceFactory on every access rather than stored, so each call uses
        /// whatever client the factory returns at that moment.
        /// </summary>
        private IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();

        public async Task<JobSeekerInbox> GetJobSeekerInbox(int? page = 1, int? messageCount = 50, bool clearCache = false)
        {
            // A caller can pass null explicitly, which bypasses the parameter defaults; these two
            // lines restore page 1 and 50 messages in that case.
            page = page ?? 1;
            messageCount = messageCount ?? 50;

            Log.Verbose($"InboxService.GetJobSeekerInbox: page:{page}, messageCount:{messageCount}, clearCache:{clearCache}");
            // clearCache is inverted into the useCache query value, so clearCache true sends
            // useCache=False.
            return await _webServiceClient.GetAsync<JobSeekerInbox>($"{_webServiceClient.BaseServiceUriString}inbox/messages?page={page}&messages={messageCount}&useCache={!clearCache}");            
        }
        public async Task<List<string>> GetJobSeekerMessages(string messageType)
        {
            Log.Verbose($"InboxService.GetJobSeekerMessages: messageType:{messageType}");
            // messageType is concatenated without escaping, so it must already be valid inside a
            // query string; a null value yields an empty parameter.
            return await _webServiceClient.GetAsync<List<string>>(_webServiceClient.BaseServiceUriString + "inbox/messagesoftype?messageType=" + messageType);
        }

        public async Task<List<EssMessage>> GetEssMessagesByDateRange(string messageType, DateTime from, DateTime to)
        {
            Log.Verbose($"InboxService.GetEssMessagesByDateRange: messageType:{messageType}, from:{from}, to:{to}");
            // Only the date part of from and to is sent, as yyyy-MM-dd, so any time of day is
            // dropped.
            return await _webServiceClient.GetAsync<List<EssMessage>>(_webServiceClient.BaseServiceUriString + "inbox/messagesbydaterange?messageType=" + messageType + $"&from={from.ToString("yyyy-MM-dd")}&to={to.ToString("yyyy-MM-dd")}");
        }       

        public async Task MarkMessageRead(InboxMessage message)
        {
            Log.Verbose($"InboxService.MarkMessageRead: message:{message}");
            // The bool returned by the post is discarded, so callers cannot tell from this method
            // whether the message was marked read.
            await _webServiceClient.PostAsync<InboxMessage, bool>(_webServiceClient.BaseServiceUriString + "inbox/readmessage", message);
        }

        public async Task<GenericList> GetGenericList(bool clearCache = false)
        {
            GenericList genericList = new GenericList();
            genericList.Title = "Inbox";
            genericList.Description = string.Empty;
            genericList.CanSort = true;
            genericList.IsPullToRefreshEnabled = true;
            genericList.Items = await GetGenericListItems(clearCache);
            genericList.HasSeperator = true;
            genericList.SeperatorColor = "#7E7E7E";

            return genericList;
        }
        public async Task<List<GenericListItem>> GetGenericListItems(bool clearCache = false)
        {
            var jobseekerInbox = await GetJobSeekerInbox(clearCache: clearCache);
            var genericListItems = new List<GenericListItem>();
            if (jobseekerInbox != null)
            {
                // A null or empty Messages collection leaves the list empty, so an empty inbox
                // gives an empty list rather than null.
                if (jobseekerInbox.Messages?.Any() == true)
                {
                    foreach (var item in jobseekerInbox.Messages)
                    {
                        // Read messages get the lighter grey title and unread ones the darker
                        // colour; the message itself is kept in UserData so the sort below can
                        // read its Received time back.
                        genericListItems.Add(new GenericListItem
                        {
                            Title = item.Subject,
                            SubTitle = $"Received {DateTimeHelper.PrettyPrint(item.Received, "hh:mm tt", "dd MMM yyyy hh:mm tt")}",
                            SubTitleColor = "#999999",
                            TitleColor = item.ReadStatus ? "#7E7E7E" : "#191919",
                            UserData = item,
                            UserDataType = typeof(InboxMessage)
                        });
                    }
                }
            }
            // Sorts newest first by Received; an item whose UserData is not an InboxMessage sorts
            // with DateTime.MinValue and so ends up last.
            return genericListItems.OrderByDescending(a => { var um = (a.UserData as InboxMessage); if (um != null) return um.Received; return new DateTime(); }).ToList();
        }
    }
}
