/*
 * Information importance levels in declared order, from Important at 0 to Normal at 2.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public enum InformationType
    {
        Important,
        Intermediate,
        Normal
    }
}
