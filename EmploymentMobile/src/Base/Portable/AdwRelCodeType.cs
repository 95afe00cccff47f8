namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    ///  ADW Related Code types for references to ADW Related code.
    /// </summary>
    public static class AdwRelCodeType
    {
        /// <summary>
        /// Key reference in ADW for Candidate Status (MJST) as a related code. 
        /// </summary>
        public const string CandidateStatusRelatedCode = "MJST";

        /// <summary>
        /// A reference in ADW for reasons to leave (vacancy), in use in the application status dialog (VOUC) as a related code. 
        /// </summary>
        public const string ExitReasons = "VOUC";

        /// <summary>
        /// A reference in ADW for how to apply (AHTB) as a related code. 
        /// </summary>
        public const string HowToApplyType = "AHTB";

        /// <summary>
        /// A reference in ADW for job type codes (JTYR) as a related code. 
        /// </summary>
        public const string JobTypeRelatedCode = "JTYR";

        /// <summary>
        ///  A reference in ADW for providing ADW licence type (LITY) as a related code. 
        /// </summary>
        public const string RelatedLicenceTypes = "LITY";

        /// <summary>
        /// A reference in ADW for providing ADW notification categories (JSNC) as a related code.
        /// </summary>
        public const string NotificationCategory = "JSNC";

        /// <summary>
        /// A reference in ADW for providing ADW qualification types (QLVL) as a related code.
        /// </summary>
        public const string RelatedQualificationTypes = "QLVL";

        /// <summary>
        /// A reference in ADW for Industry Occupation Relation Codes (AO14) as a related code.
        /// </summary>
        public const string IndustryOccupationRelationCode = "AO14";

        /// <summary>
        ///  A reference in ADW for Industry Occupation Relation Codes (JO14) as a related code.
        /// </summary>
        public const string JediOccupations = "JO14";

        /// <summary>
        /// A reference in ADW for Vacancy Advertisers Relation Codes (AGWN) as a related code.
        /// </summary>
        public const string VacancyAdvertisersRelationCode = "AGWN";

        /// <summary>
        /// A reference in ADW for Application Methods Relation Codes (EXAP) as a related code.
        /// </summary>
        public const string ApplicationMethodsRelationCode = "EXAP";

        /// <summary>
        /// A reference in ADW for answer code order (IRSO) as a related code.
        /// </summary>
        public const string AnswerCodeOrder = "IRSO";

        /// <summary>
        /// A reference in ADW for answer type code (EQAS)(Question_Answer_Set) as a related code.
        /// </summary>
        public const string AnswerTypeRelationCode = "EQAS";

        /// <summary>
        /// A reference in ADW for providing ADW Blue words (OFTW) as a related code.
        /// </summary>
        public const string BlueWords = "OFTW";

        /// <summary>
        ///  A reference in ADW for my Jobs status codes (YJRS) as a related code.
        /// </summary>
        public const string MyJobsStatuses = "YJRS";

        /// <summary>
        ///  A reference in ADW for Coding relations (ARAG) as a related code.
        /// </summary>
        public const string ARAG = "ARAG";

        /// <summary>
        /// An array of ADW Related Code types as defined above.
        /// </summary>
        public static string[] AllAdwRelatedCodeTypes = { IndustryOccupationRelationCode, HowToApplyType, RelatedLicenceTypes, RelatedQualificationTypes, MyJobsStatuses, AnswerCodeOrder,
            BlueWords, CandidateStatusRelatedCode, JobTypeRelatedCode };
    }
}
