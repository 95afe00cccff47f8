// Stand-in for Microsoft.AppCenter.AppCenter (Microsoft.AppCenter package): Start records the
// services started; nothing is sent anywhere, the call is written to Serilog's static Log.
using System;
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly HashSet<Type> _started = new HashSet<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_started)
            {
                foreach (var service in services ?? Array.Empty<Type>())
                    if (service != null)
                        _started.Add(service);
            }
            Log.Information("AppCenter.Start {Services}", services?.Where(s => s != null).Select(s => s.Name).ToArray());
        }

        internal static bool IsStarted(Type service)
        {
            lock (_started)
                return _started.Contains(service);
        }
    }
}
