/*
 * Opens the app database through the base cache and, on construction, creates the KeyValue,
 * ExceptionModel and DownloadFile tables when the KeyValue table is missing.
 */
using Employment.Mobile.Base.Portable.Models;

using Serilog;

using SQLite;

namespace Employment.Mobile.Base.Portable
{
    public class BaseSeedDb : BaseLocalCache
    {
        public BaseSeedDb() : base(null)
        {
            CreateTables();
        }

        public void CreateTables()
        {
            // Exists and CreateTable take the same mutex again on this thread, which a Mutex
            // allows. Each of their releases balances its own wait.
            if (_mutex.WaitOne(_timeout))
            {
                try
                {
                    // Only KeyValue is checked: if it exists, none of the three tables is created
                    // here.
                    if (Exists<KeyValue>() == false)
                    {
                        //Create tables in order lowest level to highest level tables where dependencies exist.
                        CreateTable<KeyValue>();
                        CreateTable<ExceptionModel>();
                        CreateTable<DownloadFile>();
                    }
                }
                catch (SQLiteException ex)
                {
                    Log.Verbose(ex, "BaseSeedDb.CreateTables: SQLiteException");
                }

                _mutex.ReleaseMutex();
            }
        }
    }
}
