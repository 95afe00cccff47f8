/*
 * A SQLite connection that opens, or creates, the named database file at a path given by the
 * platform file service. It uses read-write, full-mutex mode and stores DateTime as ticks unless
 * told otherwise.
 */
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;

using Serilog;

using SQLite;

namespace Employment.Mobile.Base.Portable
{
    public class Connection : SQLiteConnection
    {
        public Connection(string dbName, bool storeDateTimeAsTicks = true)
            : base(FetchPlatformDBPath(dbName), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks)
        {
        }

        private static string FetchPlatformDBPath(string dbName)
        {
            var path = ServiceFactory.Resolve<FileService>().GetFullFilePath(dbName);
            Log.Verbose($"BaseLocalCache.FetchPlatformDBPath: dbName:{dbName}, initilised with path:{path}");
            return path;
        }
    }
}
