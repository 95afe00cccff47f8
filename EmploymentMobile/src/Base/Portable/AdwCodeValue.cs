/*
 * Holds ADW code values as named string constants so callers don't compare against bare literals.
 * They cover providers and programs, apply methods, EPP statuses, appointment types and
 * categories, job seeker types, application origins and the not-applicable code. Only
 * HarvestLabourServices is computed: it chooses between the old and new harvest labour codes by
 * the current date.
 */
using System;
using Employment.Mobile.SystemPortable.Helpers;

namespace Employment.Mobile.Base.Portable
{
    public static class AdwCodeValue
    {
        public const string HarvestLabourServicesInternalAcronym = "HLS"; // Old HLS - RestClient location code

        public const string ApplyOnline = "APTR";
        public const string ApplyEmail = "EMAI";

        public const string JobServicesAustralia = "SSC";
        public const string JobActive = "EPS5";

        public const string DisabilityEmploymentServices = "DES";
        public const string RemoteJobsCommunitiesProgram = "RJCP";
        public const string NewHarvestLabourServices = "HTS1"; // apply from 01/07/20
        /// <summary>
        /// This code is still needed because HarvestLabourServices returns it for any date before
        /// its cutoff.
        /// </summary>
        public const string OldHarvestLabourServices = "HLS5";
        public const string DisabilityEmploymentServicesA = "DESA";
        public const string DisabilityEmploymentServicesB = "DESB";

        public const string ParentsNext = "PNE5";

        public const string CodeEppStatusApproved = "A";
        public const string CodeEppStatusPending = "P";

        public const string CodeEppJobSeekerApprovalStatusWithdrawn = "W";

        public const string CodeAppointmentTypePersonal = "PSEV";

        public const string CodeAppointmentCategoryDHS = "DHSA"; // Department Human Services (DHS) - that appoint. published by DHS
        public const string CodeAppointmentCategoryPersonal = "PERS";
        public const string CodeAppointmentCategoryActivity = "ACTA";
        public const string CodeAppointmentCategoryOneOffActivity = "OAPG";

        public const string JobSeekerTypePrivate = "PRI";
        public const string JobSeekerTypePublic = "PUB";

        //These are AFA Application Origin Codes in AAP_Application_Origins.

        public const string Confirmed = "CONF"; //AAP_Appl_Origin_XXXX Confirmed
        public const string Removed = "REMO";
        public const string Expired = "EXPI";

        public const string PointsBasedSystem = "PBAS";

        /// <summary>
        /// The not applicable or other code value (<b>NA</b>).
        /// </summary>
        public const string NotApplicable = "NA";

        /// <summary>
        /// Re-evaluated on every read against DateTimeHelper.CurrentDate, so it is not a constant
        /// and can't be used where one is required. The test is a strict less-than, so any day
        /// before the cutoff gives OldHarvestLabourServices, and the cutoff day itself or any later
        /// day gives NewHarvestLabourServices.
        /// </summary>
        public static string HarvestLabourServices =>
            (DateTimeHelper.CurrentDate < new DateTime(2020, 7, 1))
            ? OldHarvestLabourServices
            : NewHarvestLabourServices;
    }
}
