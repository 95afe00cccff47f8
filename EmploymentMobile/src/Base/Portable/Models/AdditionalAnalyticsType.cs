/*
 * Keys for the kinds of extra data that can be attached to analytics.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public enum AdditionalAnalyticsType
    {
        DigitalJobSeekerType,

        ServiceLevel,
        CorrelationId,
        CorrelationType,
        JobSeekerType,
        DigitalServiceInfo,
        UserRole
    }
}
