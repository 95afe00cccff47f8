using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Serilog.Core;
using Serilog.Events;

namespace Employment.Mobile.SystemPortable.Extensions
{
    /// <summary>
    /// Forwards to App Center only the events that carry an exception, and only while LogExceptions
    /// is on. All other events are dropped.
    /// </summary>
    public class JobSeekerSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public JobSeekerSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// performs the actual writing to the sink(AppCenter Crashes).
        /// </summary>
        /// <param name="logEvent"></param>
        public void Emit(LogEvent logEvent)
        {
            // convert the LogEvent to a string.
            var message = logEvent.RenderMessage(_formatProvider);

            //Check to see if log exceptions are enabled.
            if (null != logEvent.Exception && Models.AppMetaData.Current.LogExceptions)
            {
                // Stays null when the template text is empty, in which case the error is sent
                // without properties.
                Dictionary<string, string> properties = null;
                if (!string.IsNullOrEmpty(logEvent.MessageTemplate?.Text))
                {
                    properties = new Dictionary<string, string>();
                    var messageTemplate = logEvent.MessageTemplate.Text;
                    // Example: a 200-character template sends only characters 0 to 123, while a
                    // 50-character template is sent whole.
                    properties.Add("", messageTemplate.Substring(0, Math.Min(124, messageTemplate.Length)));  // get first 124 characters ONLY since AppCenter doesn't allow value lengths exceeding 125.
                }

                // sends the Exception to AppCenter crashes instance.
                Crashes.TrackError(logEvent.Exception, properties);
            }
        }
    }
}
