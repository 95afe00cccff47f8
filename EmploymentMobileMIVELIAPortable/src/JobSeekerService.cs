/*
 * Wraps the job seeker web API for the mobile client. Most public methods build a URL from the web
 * service client's base address, send one GET, POST, PUT or DELETE, and return the deserialized
 * result. The job seeker, registration details and profile models live in the thirty-day cache and
 * are loaded together through LoadJobSeekerData, which retries any missing pieces and uses a
 * shared flag to keep loads from overlapping. The dashboard is cached with an expiry callback and
 * refetched when DashboardCacheUpdateFor records a change made through this service. Several calls
 * briefly switch the shared client's error-display and bad-request settings, then restore them
 * once the request returns.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Net.Http;
using Serilog;
using Employment.Mobile.MIVELIA.Portable.JobSeeker;
using System.Security.Cryptography;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Models.Digital;
using Employment.Mobile.Base.Portable.Models.Cache;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Keeps only two pieces of state of its own, the loading flag and the dashboard update reason.
    /// Cached models are read and written through the cache provider under fixed string keys, all
    /// with the CacheThirtyDays classification.
    /// </summary>
    public class JobSeekerService : IJobSeekerService
    {
        /// <summary>
        /// Set while LoadJobSeekerData is fetching. A second caller that arrives before the first
        /// load finishes returns at once instead of starting a parallel set of requests, and then
        /// reads whatever the cache holds at that moment.
        /// </summary>
        private bool fetchingCachedData;

        /// <summary>
        /// Each of these properties resolves its service from ServiceFactory on every access rather
        /// than storing it, so the client settings toggled below are applied to whatever instance
        /// the factory returns.
        /// </summary>
        private IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();
        private IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();
        private ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();

        /// <summary>
        /// Records why the dashboard must be refetched. Profile and social profile changes set it
        /// to JobseekerEffort. GetDashboardDataModelAsync sends it as the updateReason query value
        /// and resets it to None only after a non-null dashboard comes back.
        /// </summary>
        public DashboardCacheUpdateFor DashboardCacheUpdateFor { get; set; }

        /// <summary>
        /// Returns null when the response or its list is missing; otherwise it returns the server's
        /// list with every item enriched in place.
        /// </summary>
        public async Task<List<Epp>> GetEppListAsync(CancellationToken ct)
        {
            List<Epp> eppListResult = null;
            EppListModel response = await _webServiceClient.GetAsync<EppListModel>(_webServiceClient.BaseServiceUriString + "Epp/", ct);

            if (response?.EppList != null)
            {
                eppListResult = response.EppList;
                foreach (var eppListItem in eppListResult)
                {
                    // The site code arrives once on the response wrapper, so it is copied onto
                    // each plan item.
                    eppListItem.PlanSiteCode = response.PlanSiteCode;

                    // Descriptions are looked up one item at a time with the "PSU" code and the
                    // item's status, so a list of n plans waits for n sequential lookups before
                    // the method returns.
                    eppListItem.StatusDescription = await _adwService.GetAdwDescription("PSU", eppListItem.PlanStatus);
                }
            }

            return eppListResult;
        }

        public async Task<DownloadFile> GetFileEppAsync(string tempFileName, Epp item)
        {
            // The plan is identified to the server by four fields of the item in the query string,
            // and tempFileName is handed to the client together with that URL.
            var request = $"{_webServiceClient.BaseServiceUriString}Epp/?planSeqNum={item.PlanSequenceNumber}&planVerNum={item.PlanVersionNumber}&planType={item.PlanType}&planSourceType={item.PlanSourceType}";
            return await _webServiceClient.GetFileAndReturnMetadataAsync(tempFileName, request);
        }

        public async Task<bool> PostApproveEppAsync(CancellationToken ct, Epp request)
        {
            // DisableNullInputValues is turned on only around this post and is then set to false,
            // not back to whatever value it had before.
            _webServiceClient.DisableNullInputValues = true;
            var res = await _webServiceClient.PostAsync<Epp, bool>(_webServiceClient.BaseServiceUriString + "Epp/", request);
            _webServiceClient.DisableNullInputValues = false;
            return res;
        }

        public async Task<JobAlertSettings> GetJobAlertSettingsAsync(CancellationToken ct)
        {
            // The same JobAlerts address serves reads here and writes in
            // SaveJobAlertSettingsAsync.
            return await _webServiceClient.GetAsync<JobAlertSettings>(_webServiceClient.BaseServiceUriString + "JobAlerts", ct);
        }

        public async Task SaveJobAlertSettingsAsync(JobAlertSettings request)
        {
            // The bool result of the post is not passed back to the caller.
            await _webServiceClient.PostAsync<JobAlertSettings, bool>(_webServiceClient.BaseServiceUriString + "JobAlerts", request);
        }

        public void ClearCache()
        {
            // Every key this service stores uses the CacheThirtyDays classification, so this drops
            // the job seeker models, profile rules, dashboard and hashed id together. The
            // PlatformClear reason is not DurationExpired, so if the dashboard's removal callback
            // runs, it does not refetch.
            _cacheProvider.ClearCache(CacheClassification.CacheThirtyDays, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.PlatformClear);
        }

        public async Task<bool> UpdateJobSeekerDetailsAsync(JobseekerContactDetails details)
        {
            CancellationTokenSource cts = new CancellationTokenSource();

            // Error messages are forced on for this update, and the previous setting is put back
            // after the post returns.
            var originalShowErrorMessage = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;

            //Remove registration cache so on successful registration, it fetches again
            if (_cacheProvider.IsCached("RegistrationDetails", CacheClassification.CacheThirtyDays))
            {
                _cacheProvider.Remove("RegistrationDetails", CacheClassification.CacheThirtyDays, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.PlatformClear);
            }

            // The registration entry is already gone at this point, whether or not the post
            // succeeds, so the next GetJobSeekerRegistrationDetails call goes to the server.
            var updated = await _webServiceClient.PostAsync<JobseekerContactDetails, bool>(_webServiceClient.BaseServiceUriString + "jobseeker/details", details, cts.Token);

            _webServiceClient.ShowErrorMsg = originalShowErrorMessage;

            return updated;
        }

        /// <summary>
        /// Each of the three public getters first makes sure all three job seeker models are
        /// loaded, then reads only its own key. If loading is skipped because the user is not
        /// authenticated or another load is running, the getter returns whatever the cache
        /// currently holds for that key.
        /// </summary>
        public async Task<JobSeeker.JobSeeker> GetJobSeekerDetails()
        {
            await LoadJobSeekerData();
            return _cacheProvider.Get<JobSeeker.JobSeeker>("JobSeeker", CacheClassification.CacheThirtyDays);
        }

        public async Task<JobseekerRegistrationDetails> GetJobSeekerRegistrationDetails()
        {
            await LoadJobSeekerData ();
            return _cacheProvider.Get<JobseekerRegistrationDetails>("RegistrationDetails", CacheClassification.CacheThirtyDays);
        }

        public async Task<JobseekerProfile> GetJobseekerProfile()
        {
            await LoadJobSeekerData ();
            return _cacheProvider.Get<JobseekerProfile>("Profile", CacheClassification.CacheThirtyDays);
        }

        /// <summary>
        /// True only when all three keys are present; a single missing entry makes
        /// LoadJobSeekerData fetch again.
        /// </summary>
        private bool IsJobSeekerDataCached()
        {
            return _cacheProvider.IsCached("JobSeeker", CacheClassification.CacheThirtyDays) &&
            _cacheProvider.IsCached("RegistrationDetails", CacheClassification.CacheThirtyDays) &&
            _cacheProvider.IsCached("Profile", CacheClassification.CacheThirtyDays);
        }

        /// <summary>
        /// Requests only the models still missing, in the fixed order placement sites, registration
        /// details, profile, and then reports whether all three are now cached. For example, if a
        /// first attempt stored JobSeeker and Profile but not RegistrationDetails, the next attempt
        /// sends just the jobseeker/details request.
        /// </summary>
        private async Task<bool> FetchJobSeekerModels(CancellationTokenSource cts)
        {
            if (!_cacheProvider.IsCached("JobSeeker", CacheClassification.CacheThirtyDays))
            {
                await GetJobSeekerPlacementDetailsAsync(cts.Token);
            }

            if (!_cacheProvider.IsCached("RegistrationDetails", CacheClassification.CacheThirtyDays))
            {
                await GetJobSeekerRegistrationDetailsAsync(cts.Token);
            }

            if (!_cacheProvider.IsCached("Profile", CacheClassification.CacheThirtyDays))
            {
                await GetJobSeekerProfileAsync(cts.Token);
            }

            return IsJobSeekerDataCached();
        }

        private async Task LoadJobSeekerData()
        {
            // Nothing is loaded for an unauthenticated user, or when all three models are already
            // cached.
            if (AuthenticationController.IsAuthenticated && !IsJobSeekerDataCached())
            {
                try
                {
                    // A call that arrives while another load is in progress logs and returns
                    // without waiting for that load to complete.
                    if (fetchingCachedData)
                    {
                        Serilog.Log.Verbose("JobSeekerService.LoadJobSeekerData: Already fetching from cache, ignoring request");
                        return;
                    }

                    fetchingCachedData = true;

                    // With no top-most view there is nothing to show a dialog over, so the
                    // attempts run without one. Otherwise they run inside a progress dialog
                    // showing the "Loading data..." message.
                    if (_topMostViewService.view == null)
                    {
                        await ExecuteCacheFetchAttempts();
                    }
                    else
                    {
                        var messageService = ServiceFactory.Resolve<IMessageService>();
                        await messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
                        {
                            await ExecuteCacheFetchAttempts();
                        });
                    }

                    // The flag is cleared here on the normal path and in the catch below on
                    // cancellation.
                    fetchingCachedData = false;
                }
                catch (OperationCanceledException ex)
                {
                    fetchingCachedData = false;
                    Serilog.Log.Error(ex, "JobSeekerService.LoadJobSeekerData: OperationCanceledException loading Jobseeker Models");
                }
            }
        }

        /// <summary>
        /// Runs FetchJobSeekerModels up to MIVELIAConstants.JobSeekerCacheAttemptLimit times and
        /// stops after the first attempt that leaves all three models cached. Every attempt shares
        /// one token source.
        /// </summary>
        private async Task ExecuteCacheFetchAttempts()
        {
            var cts = new CancellationTokenSource();

            var originalShowErrorMessage = _webServiceClient.ShowErrorMsg;
            // Error messages are switched off for the retries, and the finally block restores the
            // previous setting even when an attempt throws, for example on cancellation.
            _webServiceClient.ShowErrorMsg = false;

            try
            {
                for (int cacheFetchAttemptCount = 0; cacheFetchAttemptCount < MIVELIAConstants.JobSeekerCacheAttemptLimit; cacheFetchAttemptCount++)
                {
                    // Attempts are logged one-based, so the first appears as attempt 1 of the
                    // limit.
                    Log.Verbose($"JobSeekerService.LoadJobSeekerData: Cache fetch attempt {cacheFetchAttemptCount + 1} of {MIVELIAConstants.JobSeekerCacheAttemptLimit}");

                    var success = await FetchJobSeekerModels(cts);
                    if (success)
                    {
                        break;
                    }
                }
            }
            finally
            {
                _webServiceClient.ShowErrorMsg = originalShowErrorMessage;
            }
        }

        /// <summary>
        /// Each of the three loaders checks its key again, fetches the model, stores it under that
        /// key with the CacheThirtyDays classification, and returns what the cache then holds
        /// rather than the response object.
        /// </summary>
        private async Task<JobSeeker.JobSeeker> GetJobSeekerPlacementDetailsAsync(CancellationToken ct)
        {
            if (!_cacheProvider.IsCached("JobSeeker", CacheClassification.CacheThirtyDays))
            {
                Serilog.Log.Verbose("JobSeekerService.GetJobSeekerPlacementDetailsAsync");
                var result = await _webServiceClient.GetAsync<JobSeeker.JobSeeker>(_webServiceClient.BaseServiceUriString + "PlacementSites/", ct);
                _cacheProvider.Set("JobSeeker", result, cacheClassification: CacheClassification.CacheThirtyDays);
            }

            return _cacheProvider.Get<JobSeeker.JobSeeker>("JobSeeker", CacheClassification.CacheThirtyDays);
        }

        private async Task<JobseekerRegistrationDetails> GetJobSeekerRegistrationDetailsAsync(CancellationToken ct)
        {
            if (!_cacheProvider.IsCached("RegistrationDetails", CacheClassification.CacheThirtyDays))
            {
                Serilog.Log.Verbose("JobSeekerService.GetJobSeekerRegistrationDetailsAsync");

                var result = await _webServiceClient.GetAsync<JobseekerRegistrationDetails>(_webServiceClient.BaseServiceUriString + "jobseeker/details", ct);
                _cacheProvider.Set("RegistrationDetails", result, cacheClassification: CacheClassification.CacheThirtyDays);
            }

            return _cacheProvider.Get<JobseekerRegistrationDetails>("RegistrationDetails", CacheClassification.CacheThirtyDays);
        }

        private async Task<JobseekerProfile> GetJobSeekerProfileAsync(CancellationToken ct)
        {
            if (!_cacheProvider.IsCached("Profile", CacheClassification.CacheThirtyDays))
            {
                Serilog.Log.Verbose("JobSeekerService.GetJobSeekerProfileAsync");

                var result = await _webServiceClient.GetAsync<JobseekerProfile>(_webServiceClient.BaseServiceUriString + "jobseeker/profile", ct);
                _cacheProvider.Set("Profile", result, cacheClassification: CacheClassification.CacheThirtyDays);
            }

            return _cacheProvider.Get<JobseekerProfile>("Profile", CacheClassification.CacheThirtyDays);
        }

        /// <summary>
        /// Profile rules use their own key and are not part of the three-model check in
        /// IsJobSeekerDataCached, so they are fetched only when this method finds that key missing.
        /// </summary>
        public async Task<ProfileRules> GetProfileRulesAsync(CancellationToken ct)
        {
            if (!_cacheProvider.IsCached("ProfileRules", CacheClassification.CacheThirtyDays))
            {
                Serilog.Log.Verbose("JobSeekerService.GetProfileRulesAsync");

                var result = await _webServiceClient.GetAsync<ProfileRules>(_webServiceClient.BaseServiceUriString + "jobseeker/profilerules", ct);
                _cacheProvider.Set("ProfileRules", result, cacheClassification: CacheClassification.CacheThirtyDays);
            }

            return _cacheProvider.Get<ProfileRules>("ProfileRules", CacheClassification.CacheThirtyDays);
        }

        public async Task<JobseekerProfile> UpdateJobSeekerProfileAsync(JobseekerProfile profile)
        {
            Log.Verbose("JobSeekerService.UpdateJobSeekerProfileAsync");

            // This catches the error message specific to a single endpoint when an exception occurs, a general ErrorMessage is returned by default
            var originalBadRequestSetting = _webServiceClient.HandleBadRequest;
            _webServiceClient.HandleBadRequest = false;
            // Error display is also forced on, and both settings go back to their previous values
            // once the post returns.
            var originalShowErrorMessage = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;

            var result = await _webServiceClient.PostAsync<JobseekerProfile, JobseekerProfile>(_webServiceClient.BaseServiceUriString + "jobseeker/profile", profile);

            _webServiceClient.HandleBadRequest = originalBadRequestSetting;
            _webServiceClient.ShowErrorMsg = originalShowErrorMessage;

            // A null result leaves the cached profile and the dashboard update reason unchanged.
            if (result == null)
                return null;

            // Marks the dashboard for a refetch, which GetDashboardDataModelAsync performs on its
            // next call even when a cached dashboard exists.
            DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;

            // The profile returned by the server replaces the cached one, so later
            // GetJobseekerProfile calls see it without another request.
            _cacheProvider.Set("Profile", result, cacheClassification: CacheClassification.CacheThirtyDays);

            return _cacheProvider.Get<JobseekerProfile>("Profile", CacheClassification.CacheThirtyDays);
        }

        public async Task<SocialProfile> CreateSocialProfileAsync(SocialProfile profile)
        {
            Log.Verbose("JobSeekerService.CreateSocialProfileAsync");

            // The reason is set before the request is sent, so the dashboard is refetched on its
            // next read even if this post fails.
            DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;

            return await _webServiceClient.PostAsync<SocialProfile, SocialProfile>(_webServiceClient.BaseServiceUriString + "jobseeker/profile/social", profile);
        }

        public async Task<SocialProfile> UpdateSocialProfileAsync(SocialProfile profile)
        {
            Log.Verbose("JobSeekerService.UpdateSocialProfileAsync");

            // As in CreateSocialProfileAsync, the dashboard is marked for refetch before the PUT,
            // whatever its outcome.
            DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;

            return await _webServiceClient.PutAsync<SocialProfile, SocialProfile>(_webServiceClient.BaseServiceUriString + "jobseeker/profile/social", profile);
        }

        public async Task<bool> DeleteSocialProfileAsync(int profileId)
        {
            Log.Verbose("JobSeekerService.DeleteSocialProfileAsync");

            // Marked before the delete is sent, like the other social profile changes.
            DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerEffort;

            // The id goes into the path, and the server's bool is returned as it arrives.
            return await _webServiceClient.DeleteAsync<bool>($"{_webServiceClient.BaseServiceUriString}jobseeker/profile/social/{profileId}");
        }

        public async Task<int> ApplyJobOnline(JobApplyOnline application)
        {
            Log.Verbose($"JobSeekerService.ApplyJobOnline: {application.JobID}");

            // Follows the same pattern as UpdateJobSeekerProfileAsync: bad-request handling is off
            // and error display is on for this post only, and both are restored afterwards.
            var originalBadRequestSetting = _webServiceClient.HandleBadRequest;
            _webServiceClient.HandleBadRequest = false;
            var originalShowErrorMessage = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;

            var result = await _webServiceClient.PostAsync<JobApplyOnline, int>($"{_webServiceClient.BaseServiceUriString}JobApplyOnline", application);

            _webServiceClient.HandleBadRequest = originalBadRequestSetting;
            _webServiceClient.ShowErrorMsg = originalShowErrorMessage;

            return result;
        }

        public async Task<bool?> ApplyJobEmail(JobApplyEmail application)
        {
            Log.Verbose($"JobSeekerService.ApplyJobEmail: {application.JobID}");
            // The nullable result is passed back unchanged.
            return await _webServiceClient.PostAsync<JobApplyEmail, bool?>($"{_webServiceClient.BaseServiceUriString}JobEmailContact", application);
        }

        public async Task<CurrentAndAllocatedProviderModel> GetChoiceCurrentAllocationAndServicedBy()
        {
            Log.Verbose("JobSeekerService.GetChoiceCurrentAllocationAndServicedBy");
            return await _webServiceClient.GetAsync<CurrentAndAllocatedProviderModel>(_webServiceClient.BaseServiceUriString + "ProviderChoice");
        }

        public async Task<IList<TransitionProvider>> ListTransitionProviders(string postcode, string empRegion)
        {
            Log.Verbose("JobSeekerService.ListTransitionProviders");
            // Both values are concatenated into the query string exactly as given.
            return await _webServiceClient.GetAsync<IList<TransitionProvider>>(_webServiceClient.BaseServiceUriString + "ProviderChoice" + "?postcode=" + postcode + "&employmentRegionCode=" + empRegion);
        }

        public async Task<bool> SubmitProviderChoice(UpdateJskTransitionProvider request)
        {
            Log.Verbose("JobSeekerService.SubmitProviderChoice");
            return await _webServiceClient.PostAsync<UpdateJskTransitionProvider, bool>(_webServiceClient.BaseServiceUriString + "ProviderChoice", request);
        }

        public async Task<DownloadFile> GetTransitionPDFAsync(string tempFileName)
        {
            Log.Verbose("JobSeekerService.GetTransitionPDFAsync: " + tempFileName);

            // Uses the same ProviderChoice address as the list and submit calls, with pdf=true
            // added.
            return await _webServiceClient.GetFileAndReturnMetadataAsync(tempFileName, _webServiceClient.BaseServiceUriString + "ProviderChoice/?pdf=true");
        }

        public async Task<List<ReturnNotification>> GetNotifications()
        {
            Log.Verbose("JobSeekerService.GetNotifications");
            return await _webServiceClient.GetAsync<List<ReturnNotification>>(_webServiceClient.BaseServiceUriString + "Notification/");
        }

        public async Task<bool> SendTestNotification()
        {
            Log.Verbose("JobSeekerService.SendTestNotification");
            // Sends the post with no body to the SendNotification address.
            return await _webServiceClient.PostAsync<bool>($"{_webServiceClient.BaseServiceUriString}Notification/SendNotification", null);
        }

        public async Task<JobList> ListJobAlertJobs(long alertId)
        {
            Log.Verbose($"JobSeekerService.ListJobAlertJobs: {alertId}");
            // The alert id is appended as a path segment under JobAlerts.
            return await _webServiceClient.GetAsync<JobList>($"{_webServiceClient.BaseServiceUriString}JobAlerts" + $"/{alertId}");
        }

        public async Task<bool> SubmitContactMyProviderAsync(ContactMyProvider request)
        {
            Log.Verbose("JobSeekerService.SubmitContactMyProviderAsync: " + request.Id);

            // Error display is forced on around this post, and the earlier setting is restored
            // after it returns.
            var originalShowErrorMessageSetting = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;

            var result = await _webServiceClient.PostAsync<ContactMyProvider, bool>($"{_webServiceClient.BaseServiceUriString}" + "Providers", request);

            _webServiceClient.ShowErrorMsg = originalShowErrorMessageSetting;

            return result;
        }

        public async Task<string> UploadDocumentEvidence(string requestId, DocumentEvidence document)
        {
            Log.Verbose("JobSeekerService.UploadDocumentEvidence: " + requestId + ", " + document.Title);

            // The document is sent through PostBsonAsync instead of PostAsync, to a path ending in
            // requestId.
            return await _webServiceClient.PostBsonAsync<DocumentEvidence, string>(_webServiceClient.BaseServiceUriString + "JobseekerDocument/DocumentEvidence/" + requestId, document);
        }

        public async Task<ParticipationHistoryViewModel> GetParticipationHistory(int page = 1, int pageSize = 50)
        {
            Log.Verbose("JobSeekerService.GetParticipationHistory");
            // History is read with a body-less POST, and the page and pageSize values, 1 and 50 by
            // default, go into the query string.
            return await _webServiceClient.PostAsync<ParticipationHistoryViewModel>($"{_webServiceClient.BaseServiceUriString}jobseeker/participationhistoryforview?page={page}&pageSize={pageSize}", null);
        }

        public async Task<ComplianceStatus> GetComplianceStatusAsync()
        {
            Log.Verbose("JobSeekerService.GetComplianceStatus");
            return await _webServiceClient.GetAsync<ComplianceStatus>(_webServiceClient.BaseServiceUriString + "jobseeker/compliancestatus");
        }

        public async Task<ComplianceCharacteristics> GetComplianceCharacteristics()
        {
            Log.Verbose("JobSeekerService.GetComplianceCharacteristics");
            return await _webServiceClient.GetAsync<ComplianceCharacteristics>(_webServiceClient.BaseServiceUriString + "jobseeker/characteristics");
        }

        public async Task<string> GetComplianceReason(string reasonCode)
        {
            Log.Verbose("JobSeekerService.GetComplianceReason: " + reasonCode);
            // reasonCode is appended to the query unchanged, and the reply is read as a plain
            // string.
            return await _webServiceClient.GetAsync<string>(_webServiceClient.BaseServiceUriString + "jobseeker/compliance/reasons?reasonCode=" + reasonCode);
        }

        public async Task<ParticipationProfile> GetParticipationProfile()
        {
            Log.Verbose("JobSeekerService.GetParticipationProfile");
            return await _webServiceClient.GetAsync<ParticipationProfile>(_webServiceClient.BaseServiceUriString + "jobseeker/participationprofile");
        }

        /// <summary>
        /// Uses the cached dashboard only when caching is allowed, the entry exists and is
        /// non-null, and no update reason is pending. For example, with a dashboard cached and
        /// DashboardCacheUpdateFor equal to JobseekerEffort, the server is called with
        /// updateReason=JobseekerEffort.
        /// </summary>
        public async Task<Dashboard> GetDashboardDataModelAsync(CancellationToken cancellationToken, bool useCache = true)
        {
            var cacheExists = _cacheProvider.IsCached("Dashboard", CacheClassification.CacheThirtyDays);
            Serilog.Log.Verbose($"JobSeekerService.GetDashboardDataModelAsync: useCache:{useCache}, hasData:{(cacheExists ? "yes" : "no")}, DashboardCacheUpdateReason:{DashboardCacheUpdateFor}");

            var dashboardModel = _cacheProvider.Get<Dashboard>("Dashboard", CacheClassification.CacheThirtyDays);
            if (dashboardModel == null || !useCache || !cacheExists || DashboardCacheUpdateFor != DashboardCacheUpdateFor.None)
            {
                dashboardModel = await _webServiceClient.GetAsync<Dashboard>($"{_webServiceClient.BaseServiceUriString}Jobseeker/dashboard?updateReason={DashboardCacheUpdateFor}", cancellationToken);

                // A null response is neither cached nor allowed to clear the pending reason, so
                // the next call asks the server again. The null is still returned to the caller.
                if (dashboardModel != null)
                {
                    CacheDashboardModel(dashboardModel);
                    DashboardCacheUpdateFor = DashboardCacheUpdateFor.None;
                }
            }

            return dashboardModel;
        }

        /// <summary>
        /// Stores the dashboard with the provider's TenMinutes duration and a removal callback. An
        /// expiry-driven refetch goes through GetDashboardDataModelAsync, which caches the new
        /// dashboard with a fresh callback, so the entry keeps being renewed for as long as the
        /// server returns data.
        /// </summary>
        public void CacheDashboardModel(Dashboard model)
        {
            _cacheProvider.Set("Dashboard",
                                model,
                                _cacheProvider.TenMinutes,
                                CacheClassification.CacheThirtyDays,
                                expiredEvent: async (e, args) =>
                                {
                                    Serilog.Log.Verbose($"JobSeekerService.GetDashboardDataModelAsync: Dashboard Cache is removed, reason:{args.CacheEvictionReason}");

                                    //refresh cache only if the cache expired
                                    if (args.CacheEvictionReason == Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.DurationExpired)
                                    {
                                        Serilog.Log.Verbose("JobSeekerService.GetDashboardDataModelAsync: Refetching Dashboard model for cache");
                                        // A default token is passed, which is never cancelled, and
                                        // useCache false forces the server request.
                                        await GetDashboardDataModelAsync(new CancellationToken(), false);
                                    }
                                });
        }

        public async Task<List<MyProvider>> GetMyProviders()
        {
            Serilog.Log.Verbose($"JobSeekerService.GetMyProviders");
            var providers = await _webServiceClient.GetAsync<List<MyProvider>>(_webServiceClient.BaseServiceUriString + "providers/myproviders");
            return providers;
        }

        public async Task<ParticipantInitiatedTransferLimit> GetParticipantInitiatedTransferLimit()
        {
            Serilog.Log.Verbose("JobSeekerService.GetParticipantInitiatedTransferLimit");
            var limit = await _webServiceClient.GetAsync<ParticipantInitiatedTransferLimit>(_webServiceClient.BaseServiceUriString + "Jobseeker/participantinitiatedtransferlimit");
            return limit;
        }

        public async Task<List<ProviderContract>> GetDESProviderTransferList(string providerKey = "")
        {
            Serilog.Log.Verbose("JobSeekerService.GetDESProviderTransferList");
            // With the default empty providerKey, the query still carries providerKey= with no
            // value.
            var providers = await _webServiceClient.GetAsync<List<ProviderContract>>($"{_webServiceClient.BaseServiceUriString}Jobseeker/desprovidertransferlist?providerKey={providerKey}");
            return providers;
        }

        public async Task<bool> DESProviderTransferTo(ProviderContract providerContract)
        {
            Serilog.Log.Verbose("JobSeekerService.DESProviderTransferTo");
            // Profile stays cached, so the next LoadJobSeekerData refetches only the two models
            // removed below.
            var transferSuccessful = await _webServiceClient.PostAsync<ProviderContract, bool>(_webServiceClient.BaseServiceUriString + "Jobseeker/desprovidertransferto", providerContract);

            if (transferSuccessful)
            {
                //Anything that's rely on the provider info need to be removed
                _cacheProvider.Remove("RegistrationDetails", CacheClassification.CacheThirtyDays, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.PlatformClear);
                _cacheProvider.Remove("JobSeeker", CacheClassification.CacheThirtyDays, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.PlatformClear);
            }

            return transferSuccessful;
        }

        /// <summary>
        /// Prefers the DigitalJobSeekerInfo inside a cached dashboard. With useCache false, no
        /// cached dashboard, or a dashboard that lacks that info, it asks the server and does not
        /// cache the answer.
        /// </summary>
        public async Task<DigitalJobSeekerInfo> GetDigitalJobSeekerInfo(bool useCache = true)
        {
            Serilog.Log.Verbose("JobSeekerService.GetDigitalJobSeekerInfo");

            if (useCache && _cacheProvider.IsCached("Dashboard", CacheClassification.CacheThirtyDays))
            {
                var dashboard = _cacheProvider.Get<Dashboard>("Dashboard", CacheClassification.CacheThirtyDays);
                if (dashboard?.DigitalJobSeekerInfo != null)
                {
                    return dashboard.DigitalJobSeekerInfo;
                }
            }

            return await _webServiceClient.GetAsync<DigitalJobSeekerInfo>(_webServiceClient.BaseServiceUriString + "Jobseeker/digitalinfotype");
        }

        public async Task<bool> VolunteerExit(VolunteerExit volunteerExit)
        {
            Serilog.Log.Verbose("JobSeekerService.VolunteerExit");
            // The exit is sent as a PUT to the JobseekerDigital controller.
            var result = await _webServiceClient.PutAsync<VolunteerExit, bool>(_webServiceClient.BaseServiceUriString + "JobseekerDigital/ExitVolunteer", volunteerExit);

            // As after a provider transfer, a successful exit clears what My Details reads.
            if (result)
            {
                _cacheProvider.Remove("RegistrationDetails", CacheClassification.CacheThirtyDays, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.PlatformClear);
                _cacheProvider.Remove("JobSeeker", CacheClassification.CacheThirtyDays, Employment.Mobile.Base.Portable.Models.Cache.CacheEvictionReason.PlatformClear);
            }

            return result;
        }

        /// <summary>
        /// Returns an uppercase hexadecimal SHA-512 of the id's eight bytes, cached under
        /// JobSeekerIdHashed for the provider's OneDay expiry. BitConverter gives the bytes in the
        /// machine's byte order, and the 64-byte digest becomes 128 hex characters once the dashes
        /// from BitConverter.ToString are removed.
        /// </summary>
        public string GetUserIdHash(long jobSeekerId)
        {
            if (!_cacheProvider.IsCached("JobSeekerIdHashed", CacheClassification.CacheThirtyDays))
            {
                var jobSeekerBytes = BitConverter.GetBytes(jobSeekerId);
                var sha512 = new SHA512Managed();
                var finalResut = BitConverter.ToString(sha512.ComputeHash(jobSeekerBytes)).Replace("-", string.Empty);
                sha512.Dispose();

                _cacheProvider.Set(key: "JobSeekerIdHashed",
                                    value: finalResut,
                                    absoluteExpiry: _cacheProvider.OneDay,
                                    cacheClassification: CacheClassification.CacheThirtyDays);
            }

            // The value is always read back from the cache, so a call that finds the key present
            // skips hashing entirely.
            return _cacheProvider.Get<string>(key: "JobSeekerIdHashed", cacheClassification: CacheClassification.CacheThirtyDays);
        }
    }
}
