/*
 * Reads saved activity search criteria from the local cache and returns at most three of them,
 * taken from the front of the order that GetAll produces for the Id key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ActivitySearchCriteriaDAL : BaseLocalCache
    {
        /// <summary>
        /// Gets the last 3 saved criterias.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ActivitySearchCriteria> ListRecentSearches()
        {
            // Every stored criteria matches the always-true filter; the Id selector and the flag
            // passed as true decide which records come first.
            var result = GetAll((ActivitySearchCriteria ac) => true, (ActivitySearchCriteria ac) => ac.Id, true);
            // A null result, an empty one or one with up to three rows passes through unchanged;
            // only longer results are cut to their first three.
            if (result != null && result.Any() && result.Count() > 3)
            {
                result = result.Take(3);
            }

            return result;
        }
    }
}
