/*
 * Holds one row of a non-compliance event search, joining the event's dates and status with its
 * demerit and any penalty. Dates that may be absent, such as the deemed, failure-to-confirm and
 * penalty dates, are nullable; the rest default to DateTime.MinValue when unset.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class NonComplianceEventSearchResult
    {
        public int NonComplianceEventId { get; set; }

        public DateTime? FailureToConfirmDate { get; set; }

        public DateTime? DeemedDate { get; set; }

        public string EventType { get; set; }

        public DateTime EventDate { get; set; }

        public string EventStatus { get; set; }

        public DateTime EventStatusDate { get; set; }

        public DateTime EventExpiryDate { get; set; }

        public int DemeritId { get; set; }

        public string DemeritStatus { get; set; }

        public DateTime DemeritDate { get; set; }

        /// <summary>
        /// As a byte, demerit points are limited to the range 0 to 255.
        /// </summary>
        public byte DemeritPoints { get; set; }

        public bool OpenEndedExpiryFlag { get; set; }

        public string DemeritStatusReasonCode { get; set; }

        public DateTime DemeritStatusDate { get; set; }

        public DateTime DemeritExpiryDate { get; set; }

        public DateTime? PenaltyEndDate { get; set; }

        public DateTime? PenaltyStartDate { get; set; }

        public string ExternalOutcomeStatusReasonCode { get; set; }

        public string ExternalOutcomeCode { get; set; }

        public string PenaltyTypeCode { get; set; }

        public string SiteCode { get; set; }

        public string ContractType { get; set; }
    }
}
