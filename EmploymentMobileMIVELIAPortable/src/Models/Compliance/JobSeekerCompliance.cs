using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Compliance
{
    /// <summary>
    /// Code values compared against strings from the API; they must match the server codes exactly,
    /// including case.
    /// </summary>
    public static class JobSeekerComplianceCodes
    {
        // Defined in COMPRQB2
        public const string Voluntary = "RQB05";
        /// <summary>
        /// RQB13 marks a compulsory participation requirement; RQB05 above marks voluntary
        /// participation.
        /// </summary>
        public const string DspCompulsory = "RQB13";
        public const string RQB09_Redundant = "RQB09";
        public const string RQB10_Redundant = "RQB10";
        public const string RQB12_Redundant = "RQB12";

        /**
         * These are the current ReEngagemetyType
         */
        public const string JS09 = "JS09"; // Weekly Job Search effort recorded for period 80-100% or Over 14, not varied and not exempt - Attestation due Monday of the following week
        /// <summary>
        /// Re-engagement type codes; the trailing comments describe the condition each code stands
        /// for.
        /// </summary>
        public const string JS11 = "JS11"; // Voluntary
        public const string PA03 = "PA03"; // Weekly Payment Suspend Job Search lapse TAP Nominated
        public const string PA06 = "PA06"; // Weekly Payment Suspend Job Search lapse JPAR Nominated
        public const string PA09 = "PA09"; // Job Search firms behind in lodgement during the specified base period (actual payment suspension dates days apart)
        public const string PA10 = "PA10"; // Jobseeker fell behind in lodgement, 40% or less Job Search effort recorded for the base period (Actual payment suspension dates days apart)
        /// <summary>
        /// These are the old ImengenCMSToDo value to distinguish demerit and payment suspension in the composite field
        /// </summary>
        public const string CMSToDo_Pa03 = "Pa03";
        /// <summary>
        /// Mixed-case "Pa03" and "Pa06" differ from PA03 and PA06, so an ordinal comparison keeps
        /// the old and new codes apart.
        /// </summary>
        public const string CMSToDo_Pa06 = "Pa06";
        /// <summary>
        /// New ReEngagementTypeCodes to implement
        /// </summary>
        public const string ReEngagementTypeCodeAppointment = "APP";
        /// <summary>
        /// Short codes naming the kind of re-engagement the job seeker must complete.
        /// </summary>
        public const string ReEngagementTypeCodeActivityAttendance = "DIA";
        public const string ReEngagementTypeCodeCapabilityInterview = "CI";
        public const string ReEngagementTypeCodeCapabilityAssessment = "CA";
        public const string ReEngagementTypeCodeJobSearchEffort = "JSE";
        public const string ReEngagementTypeCodeSignJobPlan = "SJP";
        public const string ReEngagementTypeCodeApplyForReferredJob = "AFJ";

        /// <summary>
        /// Job search requirement status that counts as approved.
        /// </summary>
        public const string ReEngagementJobSearchRequirementJobStatusApproved = "APPR";
        /// <summary>
        /// Event types starting with "NR" are strikes and those starting with "NC" are demerits, so
        /// matching is by prefix, not by the whole code.
        /// </summary>
        public const string NonComplianceStrikeEventTypePrefix = "NR";
        public const string NonComplianceDemeritEventTypePrefix = "NC";

        /// <summary>
        /// Codes for work refusal and unemployment failure events.
        /// </summary>
        public const string NonComplianceDHSWorkRefusal = "WRF";
        public const string NonComplianceDHSUnEmplFailure = "UNF";


        /// <summary>
        /// "APP" is also the appointment re-engagement type and the applied penalty outcome, so
        /// which set a value belongs to depends on the field it comes from.
        /// </summary>
        public const string NonComplianceEventStatusApplied = "APP";
        public const string NonComplianceEventStatusCancelled = "CAN";
        public const string NonComplianceEventStatusDraft = "DRA";
        public const string NonComplianceEventStatusEventReasonConfirmed = "ERC";
        public const string NonComplianceEventStatusFinalised = "FIN";
        public const string NonComplianceEventWaitJskContact = "WAT";
        public const string NonComplianceEventStatusWithDrawn = "WIT";

        /// <summary>
        /// Penalty outcomes: applied, applied automatically or applied again.
        /// </summary>
        public const string NonComplianceEventPenaltyOutcomeApplied = "APP";
        public const string NonComplianceEventPenaltyOutcomeAutoApplied = "AAP";
        public const string NonComplianceEventPenaltyOutcomeReapplied = "RAP";

        /// <summary>
        /// Penalty types for the first, second and third occurrence.
        /// </summary>
        public const string NonComplianceEventPenaltyType1stMor = "1MP";
        public const string NonComplianceEventPenaltyType2ndMor = "2MP";
        public const string NonComplianceEventPenaltyType3ndMor = "3MP";

        /// <summary>
        /// Penalty types tied to work refusal and unemployment failure.
        /// </summary>
        public const string NonComplianceEventPenaltyTypeWorkRefusalUnemploymentPreclusion = "WUP";
        public const string NonComplianceEventPenaltyTypeWorkRefusalFailure = "WRP";
        public const string NonComplianceEventPenaltyTypeWorkRefusalUnemploymentFailure = "UEP";

        /// <summary>
        /// Demerit lifecycle status codes, all four characters long.
        /// </summary>
        public const string NonComplianceDemeritStatusConfirmed = "CONF";
        public const string NonComplianceDemeritStatusExpired = "EXPI";
        public const string NonComplianceDemeritStatusPending = "PEND";
        public const string NonComplianceDemeritStatusRemoved = "REMO";

        public const string RengagementReviewStatusNotVerified = "NVER";

        public const string ReEngagementStatusCodeRequired = "RERE";

        /// <summary>
        /// Placement types: intensive voluntary, intensive compulsory and targeted compulsory.
        /// </summary>
        public const string PNE5PalacementTypeIntensiveVoluntary = "IV";
        public const string PNE5PalacementTypeIntensiveCompulsory = "IC";
        public const string PNE5PalacementTypeTargetedCompulsory = "TC";

        /// <summary>
        /// static readonly rather than const, so the value is read at run time and is not copied
        /// into callers at compile time.
        /// </summary>
        public static readonly string ReEngagementSet = "RESE"; // Sanction Event Ticketing Requirement
    }
    /// <summary>
    /// Result from API
    /// </summary>
    public class NonComplianceHistorySearchResult
    {
        /// <summary>
        /// List of non compliance event
        /// </summary>
        public List<NonComplianceEventSearchResult> NonComplianceEvents { get; set; }

        /// <summary>
        /// List of capability assessment
        /// </summary>
        public List<CapabilityAssessment> CapabilityAssessments { get; set; }

        /// <summary>
        /// List of capability interview
        /// </summary>
        public List<CapabilityInterview> CapabilityInterviews { get; set; }

        /// <summary>
        /// Next page number to make a REST call
        /// </summary>
        public int NextPageCapabilityAssessment { get; set; }

        /// <summary>
        /// Next page number to make a REST call
        /// </summary>
        public int NextPageCapabilityInterview { get; set; }


        /// <summary>
        /// Next page number to make a REST call
        /// </summary>
        public int NextPageNonComplianceEvent { get; set; }

        /// <summary>
        /// Total count if there is a next page
        /// </summary>
        public int TotalCountCapabilityAssessment { get; set; }

        /// <summary>
        /// Total count if there is a next page
        /// </summary>
        public int TotalCountCapabilityInterview { get; set; }

        /// <summary>
        /// Total count if there is a next page
        /// </summary>
        public int TotalCountNonComplianceEvent { get; set; }
    }

    /// <summary>
    /// Display strings for one non-compliance event card; dates are kept as text ready for display.
    /// </summary>
    public class NonComplianceViewModel
    {
        public string Title { get; set; }
        public string EventDate { get; set; }
        public string EventExpiresDate { get; set; }
        public string ImageEmbeddedResource { get; set; }
        public string Details { get; set; }
        public string Addendum { get; set; }
        public string SummaryDetails { get; set; }
    }
}
