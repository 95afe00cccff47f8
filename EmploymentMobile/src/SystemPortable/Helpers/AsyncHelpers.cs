using System;
using System.Threading.Tasks;

namespace Employment.Mobile.SystemPortable.Helpers
{
    /// <summary>
    /// Runs an async method to completion from synchronous code. The task runs on the thread pool,
    /// so a caller on the main thread does not deadlock on its own synchronisation context.
    /// </summary>
    public static class AsyncHelpers
    {
        public static void RunSync(Func<Task> task)
        {
            Task.Run(task).GetAwaiter().GetResult();
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
