/*
 * Holds one contract referral: the contract id and type, status and placement details, site,
 * commencement and referral dates, sequence number and digital type.
 */
using System;

namespace Employment.Mobile.Base.Portable.Models.JobSeeker
{
    public class ContractReferral
    {
        public string ContractId { get; set; }
        public string ContractType { get; set; }
        public string StatusCode { get; set; }
        public string PlacementStatus { get; set; }
        public string SiteCode { get; set; }
        public DateTime CommencementDate { get; set; }
        public DateTime ReferralDate { get; set; }
        public long ReferralSequenceNumber { get; set; }
        public string PlacementType { get; set; }
        public DigitalType DigitalType { get; set; }
    }
}
