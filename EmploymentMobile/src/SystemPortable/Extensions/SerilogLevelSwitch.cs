/*
 * Serilog level switch that starts at Error, overriding the Information value given to the base
 * constructor, and can be changed at run time through SetLogLevel.
 */
using Serilog.Core;
using Serilog.Events;

namespace Employment.Mobile.SystemPortable.Extensions
{
    public class SerilogLevelSwitch : LoggingLevelSwitch
    {
        public SerilogLevelSwitch() : base(LogEventLevel.Information)
        {
            var logLevel = LogEventLevel.Error;
            base.MinimumLevel = logLevel;
        }

        public void SetLogLevel(LogEventLevel level)
        {
            base.MinimumLevel = level;
        }
    }
}
