/*
 * Fetches nudge messages for the current applicant from the web service, turns them into list rows
 * and dismissable banners, and opens the screen a nudge points to. Each web call turns the
 * client's ShowErrorMsg flag on for its request and puts the previous value back once the call
 * returns. When the server reports a successful dismissal, the job seeker dashboard cache is
 * flagged for a nudge update. OpenNudgeMessage dispatches on the nudge's link type to the
 * navigation service and passes JSON-serialized data for a few known targets.
 */
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class NudgeService : INudgeService
    {
        private IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();
        private INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();
        private ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();

        public async Task<bool> DismissNudge(NudgeMessage nudgeMessage)
        {
            // Null-conditional access keeps the log line from throwing on a null nudge; the nudge
            // is still posted as given.
            Log.Verbose($"NudgeService.DismissNudge: Dismissing Nudge Id:{nudgeMessage?.ResourceId} with linktype {nudgeMessage?.AppActionLinkType}");
            bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
            // The flag is forced on only for this request, and the saved value is put back on the
            // line after the call returns.
            _webServiceClient.ShowErrorMsg = true;
            var dismissNudgeResult = await _webServiceClient.PostAsync<NudgeMessage, bool>(_webServiceClient.BaseServiceUriString + "Nudge/dismissnudge", nudgeMessage);
            _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
            if (dismissNudgeResult)
            {
                // Only a true result from the server marks the dashboard cache for a nudge update;
                // false leaves it untouched.
                ServiceFactory.Resolve<IJobSeekerService>().DashboardCacheUpdateFor = DashboardCacheUpdateFor.Nudges;
            }
            return dismissNudgeResult;
        }

        /// <summary>
        /// Get's a list of Nudges for Current applicant
        /// </summary>
        /// <param name="nudgeLimit">the limit for the number of nudges to return, defaults to 3</param>
        /// <returns>List of NudgeMessages</returns>
        public async Task<List<NudgeMessage>> GetNudges(int? nudgeLimit = 3)
        {
            Log.Verbose($"NudgeService.GetNudges: nudgeLimit:{nudgeLimit}");
            bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            // The limit goes straight into the query string, so the default gives nudgeLimit=3 and
            // a null limit gives an empty value, nudgeLimit=.
            List<NudgeMessage> result = await _webServiceClient.GetAsync<List<NudgeMessage>>($"{_webServiceClient.BaseServiceUriString}Nudge/nudges?nudgeLimit={nudgeLimit}");
            _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
            return result;
        }

        /// <summary>
        /// Get's a list of Filtered Nudges for Current applicant including only the relevant information
        /// for banner motification
        /// </summary>
        /// <param name="nudgeLimit">the limit for the number of nudges to return, defaults to 3</param>
        /// <returns>List of NudgeMessages</returns>
        public async Task<List<NudgeMessage>> GetFilteredNudges(int? nudgeLimit = 3)
        {
            Log.Verbose($"NudgeService.GetNudges: nudgeLimit:{nudgeLimit}");
            bool initialShowErrorMsgSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            // Differs from GetNudges only in the endpoint path.
            List<NudgeMessage> result = await _webServiceClient.GetAsync<List<NudgeMessage>>($"{_webServiceClient.BaseServiceUriString}Nudge/filterednudges?nudgeLimit={nudgeLimit}");
            _webServiceClient.ShowErrorMsg = initialShowErrorMsgSetting;
            return result;
        }

        public async Task<GenericList> GetNudgeGenericListModel()
        {
            return new GenericList
            {
                Title = "Did you know",
                FixedItemHeight = 60,
                Items = await GetNudgesForGenericList()
            };
        }

        public async Task<List<GenericListItem>> GetNudgesForGenericList()
        {
            // Asks for up to 50 nudges for the full list, rather than the default of 3 used by
            // GetNudges.
            List<NudgeMessage> nudges = await GetNudges(50);
            List<GenericListItem> items = new List<GenericListItem>();

            if (nudges != null && nudges.Any())
                foreach (NudgeMessage nudge in nudges)
                {
                    // Each row keeps the whole nudge as user data, so the nudge can be recovered
                    // from a selected row.
                    items.Add(new GenericListItem
                    {
                        Title = nudge.Title,
                        Description = nudge.Content,
                        UserData = nudge,
                        UserDataType = typeof(NudgeMessage)
                    });
                }

            return items;
        }
        public GenericBanner GetGenericBannerModel(NudgeMessage nudgeMessage)
        {
            // A null nudge yields a null banner, so callers must check before showing it.
            if (nudgeMessage != null)
            {
                return new GenericBanner
                {
                    BannerTitle = nudgeMessage.Title,
                    BannerDescription = nudgeMessage.Content,
                    DescriptionTextColorHex = "#191919",
                    IsDismissable = true,

                    BackgroundColorHex = "#FFFFFF",
                    IsDismissed = false,
                    BannerType = "Nudge",

                    // store nudgemessage in DataModel for easy responses 
                    // we might not need it here, but if we want to add 
                    // functionality later to respond to banner interaction
                    // we have all the data available
                    DataModel = nudgeMessage
                };
            }
            else
            {
                return null;
            }
        }

        public void OpenNudgeMessage(NudgeMessage nudgeMessage, bool openNudgeList= false)
        {
            if (nudgeMessage != null)
            {
                // The event name is the fixed prefix plus the link type name, for example
                // "OpenNudgeMessage ExternalLink".
                _trackService.TrackEvent("OpenNudgeMessage " + (nudgeMessage?.AppActionLinkType.ToString() ?? string.Empty), new Dictionary<string, string>() {
                    {"screen", "NudgeService" }
                });
                switch (nudgeMessage.AppActionLinkType)
                {
                    case AppActionLinkType.InternalPage:
                        // LinkContent serves as the target view name, and the link's name is that
                        // target prefixed with "Nudge_InternalPage_".
                        var linkItemInternalPage = new LinkItem("Nudge_InternalPage_" + nudgeMessage.LinkContent, nudgeMessage.LinkContent);
                        // Two targets get a starting payload: the resume and cover letter list
                        // opens on the Resume document type, and seasonal work opens a vacancy
                        // search limited to harvest jobs; any other internal page gets no data.
                        if (nudgeMessage.LinkContent == "ResumeAndCoverLetterList")
                        {
                            linkItemInternalPage.Data = JsonConvert.SerializeObject(JobSeekerDocumentType.Resume);
                        }
                        else if (nudgeMessage.LinkContent == "SeasonalWork")
                        {
                            linkItemInternalPage.Data = JsonConvert.SerializeObject(new VacancySearchCriteria() { IsHarvestJob = true });
                        }
                        _navigationService.StartView(linkItemInternalPage);
                        break;
                    case AppActionLinkType.ExternalLink:
                        // External links pass LinkContent through unchanged as the target, with no
                        // extra data.
                        _navigationService.StartView(new LinkItem("Nudge_ExternalLink_" + nudgeMessage.LinkContent, nudgeMessage.LinkContent));
                        break;
                    default:
                        // For any other link type, the nudge list is opened with the serialized
                        // nudge only when the caller asks for it; otherwise the case is only
                        // logged.
                        if (openNudgeList)
                        {
                            _navigationService.StartView(new LinkItem("Nudges List", "NudgesList") { Data = JsonConvert.SerializeObject(nudgeMessage) });
                        }
                        else
                        {
                            Log.Verbose("NavigateToScreen.OpenScreen: NudgeMessage no action defined for linktype " + (nudgeMessage?.AppActionLinkType.ToString() ?? string.Empty));
                        }
                        break;
                }
            }
        }
    }
}
