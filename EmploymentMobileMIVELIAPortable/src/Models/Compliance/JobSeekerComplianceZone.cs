/*
 * Job seeker compliance zones, from Compliant through penalty and suspension states; None is zero.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    public enum JobSeekerComplianceZone
    {
        None,
        Compliant,
        DemeritZone,
        PenaltyZone,
        PaymentSuspended,
        ServingPenalty,
        ReapplyContactDHS,
        Stop
    }
}
