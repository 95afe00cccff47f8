using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models.Interview;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    /// <summary>
    /// Interview practice questions; with no industry code given, industryCode is null.
    /// </summary>
    public interface IInterviewService
    {
        /// <summary>
        /// Gets list of questions for a particular industry
        /// </summary>
        /// <param name="industryCode">ANZSCO Industry code</param>
        /// <returns>List of Questions</returns>
        Task<InterviewPractice> GetInterviewPractice(string industryCode = null);
    }
}
