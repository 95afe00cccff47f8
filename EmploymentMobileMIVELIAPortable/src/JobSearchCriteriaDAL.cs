/*
 * Keeps a local store of job search criteria: recent searches come back as at most 10, and adding
 * one first removes a stored entry with the same keyword, location and occupation. It then trims
 * older rows while holding the shared mutex.
 */
using System.Collections.Generic;
using System.Linq;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobSearchCriteriaDAL : BaseLocalCache
    {
        public JobSearchCriteriaDAL() : base(null)
        {
        }

        public IEnumerable<JobSearchCriteria> ListRecentSearches()
        {
            var resultData = GetAll<JobSearchCriteria, int>(null, a => a.Id, true);
            // Any() is checked before Count() so an empty result is returned as it is.
            if (resultData != null && resultData.Any() && resultData.Count() > 10)
            {
                resultData = resultData.Take(10);
            }
            return resultData;
        }

        public int SaveAndReturnId(JobSearchCriteria item)
        {
            Save(item);
            // The Id read here is whatever Save has left on the item.
            return item.Id;
        }

        public int AddJobSearchCriteria(JobSearchCriteria item)
        {
            // Only entries matching all three fields are removed, so the new criteria replace a
            // duplicate search.
            Delete<JobSearchCriteria>(a => a.Keyword == item.Keyword && a.LocationCode == item.LocationCode && a.OccupationCode == item.OccupationCode);
            var result = SaveAndReturnId(item);
            // If the mutex is not gained within _timeout, the trim is skipped and the saved Id is
            // still returned.
            if (_mutex.WaitOne(_timeout))
            {
                try
                {
                    // Skips the newest 100 rows by _id and deletes up to 100 after them; with 130
                    // rows, the 30 lowest _id rows go.
                    Execute("DELETE FROM [JobSearchCriteria] WHERE _id in (SELECT _id FROM [JobSearchCriteria] order by _id desc limit 100 offset ?)", 100);
                }
                catch (SQLite.SQLiteException exception)
                {
                    Serilog.Log.Verbose(exception, "JobSearchCriteriaDAL.AddJobSearchCriteria: SQLiteException");
                }
                _mutex.ReleaseMutex();
            }
            return result;
        }
    }
}
