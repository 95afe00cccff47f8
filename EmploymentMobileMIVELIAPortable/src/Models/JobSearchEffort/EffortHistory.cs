/*
 * Which effort history a job seeker has: none, PBAS history or JSE history.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public enum EffortHistory
    {
        NoHistory,
        HasPbasHistory,
        HasJSEHistory,
    }
}
