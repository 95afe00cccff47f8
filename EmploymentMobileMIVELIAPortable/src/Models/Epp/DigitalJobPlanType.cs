/*
 * Digital job plan kinds Nest and Oest; None is zero.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Epp
{
    public enum DigitalJobPlanType
    {
        None,
        Nest,
        Oest
    }
}
