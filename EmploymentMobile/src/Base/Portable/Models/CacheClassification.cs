/*
 * Names the partitions that cached items are filed under; members take implicit values counting up
 * from 0 in declaration order.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    /// <summary>
    /// Partitions the cache; All is meant to cover every other partition.
    /// </summary>
    public enum CacheClassification
    {
        /// <summary>
        /// All takes value 0, so a default or unassigned CacheClassification is All.
        /// </summary>
        All,
        /// <summary>
        /// Each later member is one more than the one before, so JobSeekerEffortAndHistory is 39.
        /// </summary>
        Generic,
        File,
        JobSeekerService,
        CMSMedia,
        CMSLists,
        CMSPages,
        CMSFeatures,
        CMSMediaMetadata,
        AddressService,
        AppSettingsService,
        JobSearch,
        GenericList,
        AdwService,
        NavigateToScreen,
        CareerProfile,
        ToDoListService,
        JobSearchEffort,
        CacheThirtyDays,
        ClientVariable,
        ClientAnonymousFunction,
        Http,
        Manifest,
        AfterDay,
        AfterHour,
        Dashboard,
        LocationSearch,
        Model,
        OneTime,
        Process,
        Providers,
        RouteSpecific,
        Search,
        Session,
        SessionAndPersistent,
        Unclassified,
        UseCheckDataClearance,
        UserData,
        ViewModel,
        /// <summary>
        /// Values come from position, so inserting a member earlier shifts every later member's
        /// number.
        /// </summary>
        JobSeekerEffortAndHistory
    }
}
