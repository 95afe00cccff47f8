/*
 * Load progress states, from Initial at 0 to FailedLoading at 3.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public enum LoadingState
    {
        Initial,
        Loading,
        DataLoaded,
        FailedLoading
    }
}
