/*
 * Shared read-only settings for the portable app: a cache retry limit, image and document type
 * whitelists given both as MIME types and as file extensions, lists of activation task names, and
 * embedded image resource names. The task name lists overlap, so one name can belong to several
 * groups. Every field is static, so all callers share the same instances.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// The fields are readonly references, but the arrays' elements and the lists' contents can
    /// still be changed at run time, and any change is seen by every caller.
    /// </summary>
    public static class MIVELIAConstants
    {
        /// <summary>
        /// Define the number of attempt to retry when getting Jobseeker from cache fails in a background thread.
        /// </summary>
        public static readonly int JobSeekerCacheAttemptLimit = 3;

        public static readonly double ScreenWidthMultiplierForPartialWidthImages = 14;

        /// <summary>
        /// Provides assembly Manifest for libraries shared by both Android and iOS
        /// </summary>
        public static readonly string Manifest_Portable_Partial = "Employment.Mobile.MIVELIA.Portable";

        /// <summary>
        /// MIME types accepted for images, matched by exact string; the same formats appear as
        /// extensions in AcceptableImageFormats.
        /// </summary>
        public static readonly string[] AcceptableImageMimeTypes = new string[]
        {
            "image/png",
            "image/jpg",
            "image/jpeg",
            "image/jpe",
            "image/heic"
        };

        /// <summary>
        /// A narrower set than AcceptableDocumentMimeTypes: Word and PDF only, without the RTF
        /// types.
        /// </summary>
        public static readonly string[] AcceptableResumeOrCoverLetterDocumentMimeTypes = new string[]
        {
            "application/msword",
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            "application/pdf"
        };

        /// <summary>
        /// Word, RTF under four MIME names, and PDF; a type is accepted only if its string is
        /// listed here.
        /// </summary>
        public static readonly string[] AcceptableDocumentMimeTypes = new string[]
        {
            "application/msword",
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            "application/rtf",
            "application/x-rtf",
            "text/richtext",
            "text/rtf",
            "application/pdf"
        };

        /// <summary>
        /// Extensions include the leading dot, so a value compared against these must include it
        /// too.
        /// </summary>
        public static readonly string[] AcceptableImageFormats = new string[]
        {
            ".jpg",
            ".jpeg",
            ".jpe",
            ".png",
            ".heic"
        };

        /// <summary>
        /// Extensions for documents; unlike AcceptableDocumentMimeTypes this list has no entry for
        /// the older Word format.
        /// </summary>
        public static readonly string[] AcceptableDocumentFormats = new string[]
        {
            ".docx",
            ".rtf",
            ".pdf"
        };

        /// <summary>
        /// Task names in this group share entries with the other lists:
        /// JobInterviewProviderCreated, JobInterviewProviderCreatedOffCalendar and
        /// CommencedJobProviderRecorded appear in the job interview or commenced job lists, and all
        /// eight career profile names also appear in CareerProfileActivationTasks.
        /// </summary>
        public static readonly List<string> StatusOnlyActivationTasks = new List<string>()
        {
            "AdHocDeclaration",
            "JobApplicationProviderAdded",
            "CareerProfileJobSeekerUpdated",
            "CareerProfileJobSeekerDeclaration",
            "JobInterviewProviderCreated",
            "JobInterviewProviderCreatedOffCalendar",
            "CommencedJobProviderRecorded",
            "CareerProfileProviderUpdated",
            "CareerProfileProviderDeclaration",
            "CareerProfileContactCentreUpdated",
            "CareerProfileContactCentreDeclaration",
            "CareerProfileDepartmentUserUpdated",
            "CareerProfileDepartmentUserDeclaration",
            "NonJobseekerCreatedTask",
            "BankedPoints",
            "ReEngagementActivityCredits",
            "PaidWorkContactCentre",
            "PaidWorkDepartmentUser",
            "PaidWorkProvider",
            "YTHADV",
            "YTHADVProvider",
            "YTHADVContactCentre",
            "YTHADVDepartmentUser"
        };

        /// <summary>
        /// Names of job interview activation tasks; two of them are also in
        /// StatusOnlyActivationTasks, so code that checks several lists can match a task more than
        /// once.
        /// </summary>
        public static readonly List<string> JobInterviewActivationTasks = new List<string>()
        {
            "JobInterviewContactCentre",
            "JobInterviewDepartmentUser",
            "JobInterviewJobSeekerCreated",
            "JobInterviewProviderCreated",
            "JobInterviewProviderCreatedOffCalendar"
        };

        /// <summary>
        /// Names of commenced job activation tasks; CommencedJobProviderRecorded is also in
        /// StatusOnlyActivationTasks.
        /// </summary>
        public static readonly List<string> CommencedJobActivationTasks = new List<string>()
        {
            "CommencedJob",
            "CommencedJobContactCentre",
            "CommencedJobDepartmentUser",
            "CommencedJobProviderRecorded"
        };

        /// <summary>
        /// Holds exactly the career profile names also listed in StatusOnlyActivationTasks.
        /// </summary>
        public static readonly List<string> CareerProfileActivationTasks = new List<string>()
        {
            "CareerProfileJobSeekerUpdated",
            "CareerProfileJobSeekerDeclaration",
            "CareerProfileProviderUpdated",
            "CareerProfileProviderDeclaration",
            "CareerProfileContactCentreUpdated",
            "CareerProfileContactCentreDeclaration",
            "CareerProfileDepartmentUserUpdated",
            "CareerProfileDepartmentUserDeclaration"
        };

        /// <summary>
        /// A struct of string constants only; its members are reached through the type name and it
        /// never needs an instance.
        /// </summary>
        public struct Images
        {
            /// <summary>
            /// Each name starts with the Manifest_Portable_Partial value followed by Files.images,
            /// so the value must match the embedded resource path exactly, case included.
            /// </summary>
            public const string Compliance_ThinkTime = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_thinktime.png";
            public const string Compliance_Voluntary = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_voluntary.png";
            public const string Compliance_PaymentSuspended = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentsuspended.png";
            public const string Compliance_PenaltyZone = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_penaltyzone.png";
            /// <summary>
            /// Contains a {{DEMERITS}} placeholder that must be replaced with a demerit count
            /// before the name points at an actual resource.
            /// </summary>
            public const string Compliance_DemeritZone = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_{{DEMERITS}}demeritstatus.png";
            public const string Compliance_ServingPenalty = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_servingpenalty.png";
            public const string Compliance_ReapplyContactDHS = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_contact_dhs.png";
            public const string Compliance_GreenZone = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_greenzone.png";
            public const string Compliance_PaymentOnHold = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentonhold.png";

            /// <summary>
            /// Badge images for compliance items, with a separate image for an expired demerit.
            /// </summary>
            public const string Compliance_Badge_Demerit = "Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_demerit.png";
            public const string Compliance_Badge_Demerit_Expired = "Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_demerit_expired.png";
            public const string Compliance_Badge_Penalty = "Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_penalty.png";
            public const string Compliance_Badge_CapabilityInterview = "Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_capability_interview.png";
            public const string Compliance_Badge_CapabilityAssessment = "Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_capability_assessment.png";

            /// <summary>
            /// Icons for job search effort entries, one for each source of the effort.
            /// </summary>
            public const string JobSearchEffort_UploadEvidence = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_evidence.png";
            public const string JobSearchEffort_JobActive = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_jobactive.png";
            public const string JobSearchEffort_Other = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_other.png";
            public const string JobSearchEffort_Provider = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_provider_jobs.png";

            /// <summary>
            /// Status images for a job plan: approved, new, read and withdrawn; the withdrawn file
            /// name ends in withdraw, not withdrawn.
            /// </summary>
            public const string JobPlan_Approved = "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_approved.png";
            public const string JobPlan_New = "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_new.png";
            public const string JobPlan_Read = "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_read.png";
            public const string JobPlan_Withdrawn = "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_withdraw.png";

            /// <summary>
            /// Fallback image for a news item; this is the only entry here with a jpg extension.
            /// </summary>
            public const string DefaultNewsImage = "Employment.Mobile.MIVELIA.Portable.Files.images.news_default.jpg";

            public const string DefaultLoadingImage = "Employment.Mobile.MIVELIA.Portable.Files.images.loading_symbol.png";
            /// <summary>
            /// Animated version of the loading image, stored as a gif.
            /// </summary>
            public const string DefaultLoadingAnimatedImage = "Employment.Mobile.MIVELIA.Portable.Files.images.animated_loading_symbol.gif";

            public const string DefaultEmployeeLogo = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png";

            //For story rating stars
            public const string OneStarRating = "Employment.Mobile.MIVELIA.Portable.Files.images.star_1.png";
            /// <summary>
            /// One image per rating from one to five stars; a rating outside that range has no
            /// matching constant here.
            /// </summary>
            public const string TwoStarRating = "Employment.Mobile.MIVELIA.Portable.Files.images.star_2.png";
            public const string ThreeStarRating = "Employment.Mobile.MIVELIA.Portable.Files.images.star_3.png";
            public const string FourStarRating = "Employment.Mobile.MIVELIA.Portable.Files.images.star_4.png";
            public const string FiveStarRating = "Employment.Mobile.MIVELIA.Portable.Files.images.star_5.png";
        }
    }
}
