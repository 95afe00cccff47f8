/*
 * Names the short type codes that tag each group of code rows, as string constants, and gathers a
 * subset of them into one array. Every value fits the six-character limit on the CodeType column
 * of AdwCode, so any of them can be stored there to mark which group a row belongs to.
 */
namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Supported combo box type
    /// </summary>
    public static class AdwCodeType
    {
        /// <summary>
        /// Each constant holds the CodeType value for one group. Two names can share one value, so
        /// the names do not map one to one onto distinct groups.
        /// </summary>
        public const string MIVELIASourceCatagories = "SOU";
        public const string HowToApply = "HTB";
        public const string InterviewMethods = "JIM";
        public const string JskComplianceEvent = "TCET";
        public const string JskComplianceCapabilityInterviewOutcome = "TCIO";
        public const string JskComplianceCapabilityAssessmentOutcome = "TCAO";
        public const string EmployerLogoStatus = "EMLS";
        public const string EmployerLogoRejectReason = "RJRS";
        public const string VacancySearchType = "YJR";
        public const string AvailableDayOfWeekType = "DOW";
        public const string ProviderType = "SFC";
        public const string ProviderDistanceType = "PDK";
        public const string EmploymentType = "JMF";
        public const string ContactMyProviderReason = "CNP";
        public const string AvailableDaysType = "AVD";
        public const string AvailableTimeType = "AVT";
        public const string EmployerJobType = "JTY";
        public const string Region = "AML";
        /// <summary>
        /// WorkTypesCode holds this same value, so rows tagged with it answer to both names.
        /// </summary>
        public const string JobType = "TFP";
        public const string TenureType = "TNU";
        public const string JobTypePBAS = "CJT";
        public const string Salary = "SAL";
        public const string JobAge = "SFD";
        public const string JobSortBy = "JSB";
        public const string JobDistanceType = "JDK";
        public const string State = "STT";
        public const string Licence = "LIC";
        public const string LicenceTypes = "LIT";
        public const string QualificationTypes = "QAL";
        public const string IndustriesCode = "OC1";
        public const string OccupationSubType = "AZ4";
        public const string ExternalJobSource = "EXTO";
        public const string JobApplicationRequirementType = "JART";
        public const string JobAlertMethod = "JAM";
        public const string JobAlertFrequencies = "JAF";
        public const string AppointmentCategory = "AGT";
        public const string AppointmentType = "TYS";
        public const string AppointmentFormat = "FTS";
        public const string AppointmentPersonalReason = "RPA";
        public const string AppointmentNotificationMethod = "ANM";
        public const string JobSearchTextUrl = "JTT";
        public const string AppointmentNotificationType = "TID";
        public const string AppointmentRescheduleReason = "JRS";
        public const string PlanStatus = "PSU";
        public const string PlanType = "PTP";
        public const string ApplicationHistoryPeriod = "APH";
        public const string AgreementStatusCode = "WJA";
        public const string QuestionTypeCode = "TXT";
        public const string TargettedComplianceReEngageTypes = "TCRT";
        public const string VacancyAdvertiserTypesCode = "ABG";
        /// <summary>
        /// Same value as JobType, so both constants select the same rows.
        /// </summary>
        public const string WorkTypesCode = "TFP";
        /// <summary>
        /// The array below lists 28 of these constants, two of them declared after it. The
        /// appointment, plan, job alert, agreement and several other codes are left out, so
        /// anything that walks the array never meets them.
        /// </summary>
        public const string SourceOfJobCode = "SOJ";

        /// <summary>
        /// All supported AdwCodeType
        /// </summary>
        public static string[] AllAdwCodeTypes =
            new []
            {
                IndustriesCode,
                Region,
                JobType,
                NotifiedStatus,
                TenureType,
                EmployerJobType,
                EmploymentType,
                LicenceTypes,
                QualificationTypes,
                AvailableDaysType,
                AvailableTimeType,
                OccupationSubType,
                State,
                ProviderType,
                ProviderDistanceType,
                AnswerCodes,
                Licence,
                AvailableDayOfWeekType,
                VacancySearchType,
                EmployerLogoStatus,
                EmployerLogoRejectReason,
                HowToApply,
                MIVELIASourceCatagories,
                TargettedComplianceReEngageTypes,
                JskComplianceEvent,
                JskComplianceCapabilityInterviewOutcome,
                JskComplianceCapabilityAssessmentOutcome,
                InterviewMethods
            };

        /// <summary>
        /// AnswerCodes and NotifiedStatus are declared after the array yet listed in it. As
        /// constants, their values are fixed at compile time, so the array gets them regardless of
        /// declaration order.
        /// </summary>
        public const string AnswerCodes = "IRV";
        public const string DemeritStatusCode = "TCDS"; //TargetedComplianceDemeritStatus

        public const string NotifiedStatus = "MJS"; //JobNotifiedStatus
        public const string DPH = "DPH"; //DailyProviderHours
        public const string AnswerType = "EQT";

        public const string ContractTypes = "CTY"; //ContractTypes
        public const string DiversificationQuestions = "6MSQ";
    }
}
