/*
 * Asynchronous inbox access: a paged inbox, messages by type or date range, marking one message
 * read, and a GenericList form.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox;
using Employment.Mobile.Base.Portable.Models.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IInboxService
    {
        /// <summary>
        /// The parameters are nullable, so passing null explicitly replaces the defaults of page 1
        /// and 50 messages.
        /// </summary>
        Task<JobSeekerInbox> GetJobSeekerInbox(int? page = 1, int? messageCount = 50, bool clearCache = false);

        Task<List<string>> GetJobSeekerMessages(string messageType);

        Task<List<EssMessage>> GetEssMessagesByDateRange(string messageType, DateTime from, DateTime to);

        Task MarkMessageRead(InboxMessage message);

        /// <summary>
        /// Both generic list calls default clearCache to false, so callers must opt in to clearing.
        /// </summary>
        Task<GenericList> GetGenericList(bool clearCache = false);

        Task<List<GenericListItem>> GetGenericListItems(bool clearCache = false);
    }
}
