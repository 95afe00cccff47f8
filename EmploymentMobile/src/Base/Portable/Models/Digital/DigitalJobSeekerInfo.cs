/*
 * Holds a job seeker's digital service codes, provider and volunteer flags, contract referral and
 * digital type; the digital type starts as DigitalType.None.
 */
namespace Employment.Mobile.Base.Portable.Models.Digital
{
    public class DigitalJobSeekerInfo
    {
        public string DigitalServiceTypeCode { get; set; }
        public string DigitalServiceLevelCode { get; set; }
        public bool IsDigitalWithProvider { get; set; }
        public JobSeeker.ContractReferral DigitalContractReferral { get; set; }
        public bool IsVolunteer { get; set; }
        public DigitalVolunteerType DigitalVolunteerType { get; set; }
        public DigitalType DigitalType { get; set; } = DigitalType.None;
    }
}
