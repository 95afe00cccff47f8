/*
 * Holds a sequence of inbox messages together with unread and total counts.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox
{
    public class JobSeekerInbox
    {
        public IEnumerable<InboxMessage> Messages { get; set; }

        /// <summary>
        /// Both counts are set on their own; nothing here derives them from Messages.
        /// </summary>
        public int UnreadMessages { get; set; }

        public int TotalMessages { get; set; }
    }
}
