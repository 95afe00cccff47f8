/*
 * Sort keys for activity search results; None is the default zero value.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Activity
{
    public enum ActivitySearchOrder
    {
        None,
        Name,
        Location,
        Distance    
    }
}
