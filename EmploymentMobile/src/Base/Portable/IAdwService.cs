using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Lookups against the ADW code tables. current and longDescription default to true, so plain
    /// calls return only current codes with full descriptions. The two-argument GetRelatedCodes
    /// takes no flags; use the five-argument overload to choose them. ListAllRelatedCodes has no
    /// guaranteed order, so callers must sort the results themselves.
    /// </summary>
    public interface IAdwService
    {
        /// <summary>
        /// Get an ADW description for a particular codeType
        /// </summary>
        /// <param name="codeType">Option code type, i.e. "YESNO" will always return only "true/false" types</param>
        /// <param name="code">Code value, i.e. "TRUE"</param>
        /// <param name="longDescription">will retrieve full code description if true</param>
        /// <returns>Code description, i.e. "Is this one example?"</returns>
        Task<string> GetAdwDescription(string codeType, string code, bool longDescription = true);

        /// <summary>
        /// Get an ADW description for a particular codeType
        /// </summary>
        /// <param name="codeType">Option code type, i.e. "YESNO"  will always return only "true/false" types</param>
        /// <param name="current">CURRENT only, i.e. only showing the current options and not old or expired types</param>
        /// <param name="longDescription">will retrieve full code description if true</param>
        /// <returns>List of available options to the codeType</returns>
        Task<List<AdwCode>> GetAdwCodes(string codeType, bool current = true, bool longDescription = true);

        /// <summary>
        /// Get an ADW list of codes which belong to a particular sub-code of the passed in relatedCodeType
        /// </summary>
        /// <param name="relatedCodeType">Related code type, i.e IndustryType</param>
        /// <param name="searchCode">sub-code for that related type ie industrytype "A"</param>
        /// <returns>List of industries in the agricultural industry / sub-type</returns>
        Task<List<AdwCode>> GetRelatedCodeBySubCode(string relatedCodeType, string searchCode);

        /// <summary>
        /// Get an ADW list of codes that begin with a particular value for the passed in
        /// relatedCodeType
        /// </summary>
        /// <param name="relatedCodeType">Related code type, i.e IndustryType</param>
        /// <param name="searchCode">sub-type for that related type i.e. i.e. "ZA"</param>
        /// <returns>List of ADW codes that match the above criteria</returns>
        Task<List<AdwCode>> GetRelatedCodes(string relatedCodeType, string searchCode);

        /// <summary>
        /// Get an ADW list of codes that begin with a particular value for the passed in
        /// relatedCodeType
        /// </summary>
        /// <param name="relatedCodeType">Related code type, i.e IndustryType</param>
        /// <param name="searchCode">sub-type for that related type i.e. i.e. "ZA"</param>
        /// <param name="dominant">Dominant only codes, ie dominant industries</param>
        /// <param name="current">CURRENT only, i.e. only showing the current options and not old or expired types</param>
        /// <param name="longDescription">will retrieve full code description if true</param>
        /// <returns>List of ADW codes that match the above criteria</returns>
        Task<List<AdwCode>> GetRelatedCodes(string relatedCodeType, string searchCode, bool dominant, bool current,
            bool longDescription);

        /// <summary>
        /// Get an ADW list of codes that match a particular sub-code for a given related code type,
        /// for example we search for all ANZSIC occupations that match a sub-code "498499" to return
        /// both primary and deleted codes
        /// </summary>
        /// <param name="relatedCodeType">Related code type, i.e IndustryType</param>
        /// <param name="currentCodesOnly">Only current codes are returned, deleted codes ignored</param>
        /// <remarks>The list of codes are not returned in a particular order</remarks>
        /// <returns>List of ADW codes that match the above criteria</returns>
        Task<List<RelatedCodeModel>> ListAllRelatedCodes(string relatedCodeType, bool currentCodesOnly = true);

        /// <summary>
        /// Synchronous, unlike every lookup above, so a call blocks its thread until it returns.
        /// </summary>
        bool CheckAndCreateSeedDb();
    }
}
