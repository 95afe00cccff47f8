// Stand-in for Microsoft.AppCenter.Crashes.Crashes (Microsoft.AppCenter.Crashes package):
// once started by AppCenter.Start and while enabled, TrackError writes the error to Serilog's
// static Log instead of sending it. The record carries no exception object, so a Serilog sink
// that forwards exceptions here (JobSeekerSink) does not receive it again.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private static volatile bool _enabled = true;

        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            Log.Information("AppCenter Crashes.SetEnabledAsync {Enabled}", enabled);
            return Task.CompletedTask;
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (exception == null || !_enabled || !AppCenter.IsStarted(typeof(Crashes)))
                return;
            Log.Information("AppCenter Crashes.TrackError {ExceptionType}: {ExceptionMessage} {Properties}",
                exception.GetType().FullName, exception.Message, properties);
        }
    }
}
