/*
 * Holds one compliance history event with its demerit, penalty and assessment details, along with
 * a paged wrapper that carries a list of these items and the next page number.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    public class ParticipationHistoryItem
    {
        public long Id { get; set; }
        public long EventId { get; set; }
        /// <summary>
        /// EventDate is nullable while the demerit dates are not, so an absent demerit date appears
        /// as DateTime.MinValue instead of null.
        /// </summary>
        public DateTime? EventDate { get; set; }
        public string EventType { get; set; }
        public int Points { get; set; }
        public DateTime DemeritDate { get; set; }
        public string DemeritStatus { get; set; }
        public DateTime DemeritStatusDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// When OpenEndedExpiryFlag is set, ExpiryDate may hold no meaningful value, since the type
        /// allows no null for it.
        /// </summary>
        public bool OpenEndedExpiryFlag { get; set; }

        public string PenaltyTypeCode { get; set; }
        public string PenaltyMessage { get; set; }

        #region CI
        public string CapabilityInterviewResult { get; set; }
        public bool JobSeekerInICP { get; set; }
        #endregion

        #region CA
        public string CapabilityAssessmentResult { get; set; }
        #endregion

        #region Event Type Icon


        /// <summary>
        /// Based on the EventType, determine the image to display
        /// </summary>
        public ParticipationHistoryEventType ParticipationEventType { get; set; }
        #endregion
    }

    public class ParticipationHistoryViewModel
    {
        public List<ParticipationHistoryItem> NonComplianceEvents { get; set; }
        /// <summary>
        /// NextPage carries the page number for the following request and is not changed by
        /// anything in this class.
        /// </summary>
        public int NextPage { get; set; }
    }
}
