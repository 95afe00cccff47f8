/*
 * Holds string constants for job search effort: activation task type names, an ad hoc point value
 * category code, and short codes for application methods. Because they are const strings, other
 * assemblies compile their values in, so any code built against them has to be rebuilt when a
 * value changes. Most task names come in families: a base form plus variants ending in Provider,
 * ContactCentre or DepartmentUser.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// Each value matches its constant's name except the volunteering and youth advisory ones, so
    /// comparisons must use the value and not the identifier.
    /// </summary>
    public static class JSActivationTaskTypes
    {
        public const string JobApplicationOnline = "JobApplicationOnline";
        public const string JobApplicationManual = "JobApplicationManual";
        public const string JobApplicationEmailBatch = "JobApplicationEmailBatch";
        public const string JobApplicationBulkUpload = "JobApplicationBulkUpload";
        public const string JobApplicationProviderAdded = "JobApplicationProviderAdded";
        public const string JobInterviewJobSeekerCreated = "JobInterviewJobSeekerCreated";
		public const string JobInterviewProviderCreated = "JobInterviewProviderCreated";
		public const string JobInterviewDepartmentUser = "JobInterviewDepartmentUser";
		public const string JobInterviewContactCentre = "JobInterviewContactCentre";
		public const string JobInterviewProviderCreatedOffCalendar = "JobInterviewProviderCreatedOffCalendar";
		public const string CommencedJob = "CommencedJob";
		public const string CommencedJobDepartmentUser = "CommencedJobDepartmentUser";
		public const string CommencedJobContactCentre = "CommencedJobContactCentre";
		public const string CommencedJobProviderRecorded = "CommencedJobProviderRecorded";
		public const string CareerProfileJobSeekerUpdated = "CareerProfileJobSeekerUpdated";
        public const string CareerProfileJobSeekerDeclaration = "CareerProfileJobSeekerDeclaration";
        public const string CareerProfileProviderUpdated = "CareerProfileProviderUpdated";
        public const string CareerProfileProviderDeclaration = "CareerProfileProviderDeclaration";
        public const string CareerProfileContactCentreUpdated = "CareerProfileContactCentreUpdated";
        public const string CareerProfileContactCentreDeclaration = "CareerProfileContactCentreDeclaration";
        public const string CareerProfileDepartmentUserUpdated = "CareerProfileDepartmentUserUpdated";
        public const string CareerProfileDepartmentUserDeclaration = "CareerProfileDepartmentUserDeclaration";
        public const string JobPlacement = "JobPlacement";
        public const string NonJobseekerCreatedTask = "NonJobseekerCreatedTask";
        public const string PaidWork = "PaidWork";
        public const string PaidWorkProvider = "PaidWorkProvider";
        public const string PaidWorkContactCentre = "PaidWorkContactCentre";
        public const string PaidWorkDepartmentUser = "PaidWorkDepartmentUser";
        /// <summary>
        /// The value is Volunteering, not VolunteerWork, and the three variants below add Provider,
        /// ContactCentre and DepartmentUser to that value.
        /// </summary>
        public const string VolunteerWork = "Volunteering";
        public const string VolunteerWorkProvider = "VolunteeringProvider";
        public const string VolunteerWorkContactCentre = "VolunteeringContactCentre";
        public const string VolunteerWorkDepartmentUser = "VolunteeringDepartmentUser";
        /// <summary>
        /// AdHocDeclaration has no recorder variants, unlike the families around it.
        /// </summary>
        public const string AdHocDeclaration = "AdHocDeclaration";
        public const string BankedPoints = "BankedPoints";
        public const string ReEngagementActivityCredits = "ReEngagementActivityCredits";
        /// <summary>
        /// The value is the short code YTHADV, and the variants below add the recorder suffix to
        /// it, as in YTHADVProvider.
        /// </summary>
        public const string YouthAdvisorySession = "YTHADV";
        public const string YouthAdvisorySessionProvider = "YTHADVProvider";
        public const string YouthAdvisorySessionContactCentre = "YTHADVContactCentre";
        public const string YouthAdvisorySessionDepartmentUser = "YTHADVDepartmentUser";
    }

    /// <summary>
    /// Holds one point value category code, ADHOC, which is upper case, unlike the task type
    /// values.
    /// </summary>
    public static class TaskPointValueCatagory
    {
        public const string AdHoc = "ADHOC";
    }

    /// <summary>
    ///  Hack to handle ESVWebV2-1119 - Need to pass application method instead name due to naming convention
    /// </summary>
    public static class ApplicationMethods
    {
        /// <summary>
        /// Method codes of four letters; ProviderApplication is the one longer value, PROVIDER, at
        /// eight letters.
        /// </summary>
        public const string EvidenceUpload = "UPLO";
        public const string EmailContactDirectly = "EMAI";
        public const string ApplyOnline = "APTR";
        public const string EmailExternalApplications = "EMEX";
        public const string WrittenApplication = "WRIT";
        public const string OnlineExternalApplications = "ONEX";
        public const string InPerson = "PERS";
        public const string ByPhone = "PHON";
        public const string EmailConfirmation = "ECON";
        public const string ProviderApplication = "PROVIDER";
    }
}
