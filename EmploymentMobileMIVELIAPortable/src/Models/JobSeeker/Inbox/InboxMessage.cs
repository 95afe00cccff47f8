using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox
{
    /// <summary>
    /// One inbox message. Message holds HTML; ReadStatus is true once the message was read.
    /// </summary>
    public class InboxMessage
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public DateTime Received { get; set; }
        public bool ReadStatus { get; set; }
    }
}
