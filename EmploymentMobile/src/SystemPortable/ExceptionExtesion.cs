/*
 * Builds one string from an exception's message followed by the message of each inner exception
 * down the chain.
 */
using System;

namespace Employment.Mobile.SystemPortable
{
    public static class ExceptionExtesion
    {
        public static string GetAllMessages(this Exception exp)
        {
            String msg = exp.Message;
            Exception inner = exp.InnerException;

            while (inner != null)
            {
                // Null or empty inner messages are skipped. Each other message starts on a new
                // line after one space.
                msg += string.IsNullOrEmpty(inner.Message)
                    ? string.Empty
                    : Environment.NewLine + " " + inner.Message;
                inner = inner.InnerException;
            }

            return msg;
        }
    }
}
