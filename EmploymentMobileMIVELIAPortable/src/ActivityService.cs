/*
 * Turns an activity search into a sortable list for display. GetGenericActivitiesListModel builds
 * the list shell with a title, empty-list text and three sort options, then hands it to
 * GetActivitiesAsGenericListItems, which fills it from Search. Search builds a query path and asks
 * the inherited Get for an ActivitySearchResult, and GetDetails fetches one activity by id and
 * location sequence the same way. Any failure while searching or mapping is logged, and the list
 * comes back without items.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Activity;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.Forms;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Every request here goes through the Get method inherited from BaseService.
    /// </summary>
    public class ActivityService : BaseService, IActivityService
    {
        /// <summary>
        /// Convert search results to generic list
        /// </summary>
        /// <param name="activitySearchCriteria">Activity search criteria</param>
        /// <returns>Generic list of Activities</returns>
        public async Task<GenericList> GetGenericActivitiesListModel(ActivitySearchCriteria activitySearchCriteria)
        {
            //create a generic list of activities
            var genericList = new GenericList
            {
                Title = "Activity List",
                NoItemsInList = "No activities found. Please refine your search.",
                CanSort = true,
                SortBy = new Dictionary<string, object>
                {
                    { "Name", ActivitySearchOrder.Name },
                    { "Location", ActivitySearchOrder.Location },
                    { "Distance", ActivitySearchOrder.Distance },
                },
                IsPullToRefreshEnabled = true,
                HasSeperator = true
            };

            // The shell is returned even when the search fails, so callers still get the title and
            // sort options.
            return await GetActivitiesAsGenericListItems(genericList, activitySearchCriteria);
        }

        /// <summary>
        /// Searches for activities and fills the generic list with them
        /// </summary>
        /// <param name="genericList">The list to fill</param>
        /// <param name="activitySearchCriteria">Activity search criteria</param>
        /// <returns>The generic list of activities</returns>
        public async Task<GenericList> GetActivitiesAsGenericListItems(GenericList genericList, ActivitySearchCriteria activitySearchCriteria)
        {
            // A null criteria throws inside Search when its Postcode is read, and it lands in the
            // catch below like any request failure.
            try
            {
                var searchResult = await Search(activitySearchCriteria);

                if (searchResult != null)
                {
                    // A null or empty Results leaves Description and Items exactly as the caller
                    // passed them in.
                    if (searchResult.Results?.Any() ?? false)
                    {
                        // Uses TotalCount, not the number of items mapped below, with n0 grouping
                        // in the current culture, so 1234 reads "Found 1,234 activities" under an
                        // English culture.
                        genericList.Description = $"Found {searchResult.TotalCount:n0} activities";

                        // Select is lazy, so this lambda runs only when the List constructor below
                        // enumerates it, and a null Name failing on Trim is still caught here.
                        var listItems = searchResult.Results.Select(model =>
                        {
                            // A missing date becomes empty text, so the description shows the
                            // label with nothing after it.
                            var startDate = (model.StartDate != null ? model.StartDate.Value.ToString("dd MMMM yyyy") : string.Empty);
                            var endDate = (model.EndDate != null ? model.EndDate.Value.ToString("dd MMMM yyyy") : string.Empty);

                            return new GenericListItem
                            {
                                Title = model.Name.Trim(),
                                SubTitle = model.Suburb + " | " + model.State,
                                Description = $"Start Date: {startDate}\nEnd Date: {endDate}",
                                UserData = model,
                                UserDataType = typeof(ActivityModel)
                            };
                        });

                        genericList.Items = new List<GenericListItem>(listItems);
                    }
                }
            }
            catch (Exception ex)
            {
                // The criteria object is written into the message through its ToString.
                Log.Error(ex, $"ActivityService.GetActivitiesAsGenericListItems: Exception searching using {activitySearchCriteria}");
            }

            return genericList;
        }

        /// <summary>
        /// Performs an activity search
        /// </summary>
        /// <param name="searchCriteria">Criteria to search against</param>
        /// <returns>Returns list of activities</returns>
        public async Task<ActivitySearchResult> Search(ActivitySearchCriteria searchCriteria)
        {
            //Performs a Get request
            var path = FormattableString.Invariant($"Activity?postcode={searchCriteria.Postcode}&lat={searchCriteria.Latitude}") +
                FormattableString.Invariant($"&lng={searchCriteria.Longitude}&radius={searchCriteria.Radius}&sortBy={searchCriteria.SortBy}");

            // The path above is built with FormattableString.Invariant, so any fractional
            // coordinate or radius keeps a dot as its decimal separator in every culture; for
            // example, -33.5 stays -33.5 rather than -33,5.
            return await Get<ActivitySearchResult>(path);
        }

        /// <summary>
        /// Gets activity details
        /// </summary>
        /// <param name="activityId">Activity ID</param>
        /// <param name="locationSequence">Location Sequence</param>
        /// <returns>Returns activity</returns>
        public async Task<ActivityDetails> GetDetails(long activityId, int locationSequence)
        {
            // Both ids are integers, so culture formatting changes nothing here and no Invariant
            // wrapper is needed.
            return await Get<ActivityDetails>($"Activity?activityId={activityId}&locationSequence={locationSequence}");
        }
    }
}
