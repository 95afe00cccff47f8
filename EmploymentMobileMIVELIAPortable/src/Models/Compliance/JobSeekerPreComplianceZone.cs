/*
 * Stages before compliance applies; NA is the default zero value.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    public enum JobSeekerPreComplianceZone
    {
        NA,
        Voluntary,
        ThinkTime,
        PreStart,
        FirstAppointmentCompleted
    }
}
