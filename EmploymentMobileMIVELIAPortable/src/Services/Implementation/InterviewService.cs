/*
 * Fetches interview practice content for an optional industry code, turning on the web service
 * client's error messages for the request and then restoring the setting the client had before.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Interview;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class InterviewService : IInterviewService
    {
        private IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();

        public async Task<InterviewPractice> GetInterviewPractice(string industryCode = null)
        {
            Log.Verbose($"InterviewService.GetInterviewPractice: industryCode:{industryCode}");
            // The current setting is saved so the client can be returned to it once the request
            // has completed.
            bool initialShowErrorMsgSetting = this._webServiceClient.ShowErrorMsg;
            this._webServiceClient.ShowErrorMsg = true;
            // A null industryCode is concatenated as an empty string, so the request sends
            // industryCode with no value.
            var result = await _webServiceClient.GetAsync<InterviewPractice>(_webServiceClient.BaseServiceUriString + "Interview/practice?industryCode=" + industryCode);
            this._webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
            return result;
        }
    }
}
