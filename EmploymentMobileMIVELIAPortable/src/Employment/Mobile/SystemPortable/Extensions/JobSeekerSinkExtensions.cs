/*
 * Adds a Serilog configuration method that attaches JobSeekerSink to a logger's sink list.
 */
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Employment.Mobile.SystemPortable.Extensions
{
    public static class JobSeekerSinkExtensions
    {
        public static LoggerConfiguration JobSeekerSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // Verbose as the minimum level lets every event reach the sink, and null means no
            // level switch.
            return loggerConfiguration.Sink((ILogEventSink)new JobSeekerSink(formatProvider), LogEventLevel.Verbose, null);
        }
    }
}
