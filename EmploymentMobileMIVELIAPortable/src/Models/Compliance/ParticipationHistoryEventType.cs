/*
 * Participation history event kinds, numbered from 1, so zero names no member.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    public enum ParticipationHistoryEventType
    {
        Demerit = 1,
        Penalty = 2,
        CapabilityInterview = 3,
        CapabilityAssessment = 4
    }
}
