/*
 * Activity lookups: searching by criteria, building or extending generic list models from a
 * search, and fetching one activity's details.
 */
using System.Threading.Tasks;

using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Activity;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IActivityService
    {
        Task<GenericList> GetGenericActivitiesListModel(ActivitySearchCriteria activitySearchCriteria);

        Task<GenericList> GetActivitiesAsGenericListItems(GenericList genericList, ActivitySearchCriteria activitySearchCriteria);

        Task<ActivitySearchResult> Search(ActivitySearchCriteria searchCriteria);

        /// <summary>
        /// Details are keyed by activity id together with a location sequence number.
        /// </summary>
        Task<ActivityDetails> GetDetails(long activityId, int locationSequence);
    }
}
