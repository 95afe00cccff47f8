/*
 * Supplies job plan data and screens for the app. Thin wrappers call the Epp web endpoints, and
 * MessagingCenter subscriptions, keyed by page title, drive a generic list page. When that page
 * refreshes, GetJobPlanList fetches plans from the job seeker service, deletes cached plan files
 * that are no longer returned, carries over the viewed flag from stored Epps whose update stamps
 * still match, and bulk-saves the result. Touching a list item downloads the plan file, marks the
 * plan viewed and opens a PDF page. A plan awaiting acceptance gets a button there that leads
 * through terms and conditions and then posts approval. Each subscription is removed before it is
 * added again, so each message has a single handler from this service.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Services.Implementation
{
    /// <summary>
    /// The only stored state is the file-name prefix. Every collaborator below is resolved from
    /// ServiceFactory each time its property is read, so each use gets whatever the factory returns
    /// at that moment.
    /// </summary>
    public class JobPlanService : BaseService, IJobPlanService
    {
        /// <summary>
        /// Shared by the download names in JobPlan_Touched and by the keep list and delete pattern
        /// in GetJobPlanList. For example, sequence number 42 gives "JobPlan42". Changing it means
        /// files cached under the old prefix no longer match the delete pattern.
        /// </summary>
        private readonly string _fileNameEppPrefix = "JobPlan";

        private Portable.Services.Interface.INavigateToScreen _navigateToScreen =>
            ServiceFactory.Resolve<Portable.Services.Interface.INavigateToScreen>();

        private IFileStorageService _fileStorageService =>
            ServiceFactory.Resolve<IFileStorageService>();

        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();

        private IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        private FileService _fileService => ServiceFactory.Resolve<FileService>();

        private EppDAL _eppDAL => ServiceFactory.Resolve<EppDAL>();

        /// <summary>
        /// Returns whatever the Get helper deserialises from the "Epp/jobplans" endpoint.
        /// </summary>
        public async Task<List<JobPlan>> GetJobPlans()
        {
            Log.Verbose("JobPlanService.GetJobPlans");
            return await Get<List<JobPlan>>("Epp/jobplans");
        }

        /// <summary>
        /// Sends the activity code as the request body and returns the server's bool unchanged.
        /// </summary>
        public async Task<bool> HasActivityInJobPlan(string activityCode)
        {
            return await Post<string, bool>("epp/hasactivityinjobplan", activityCode);
        }

        /// <summary>
        /// The request carries the approval status the caller has already set on jobPlan.
        /// IntegrityControlNumber maps to PlanIntegrityControlNumber and AgreementType maps to
        /// PlanType.
        /// </summary>
        public async Task<bool> ApproveJobPlan(JobPlan jobPlan)
        {
            Log.Verbose("JobPlanService.ApproveJobPlan");
            return await Post<ApproveRequest, bool>("Epp/approvejobplan",
                new ApproveRequest()
                {
                    JobSeekerApprovalStatus = jobPlan.JobSeekerApprovalStatus,
                    PlanIntegrityControlNumber = jobPlan.IntegrityControlNumber,
                    PlanSequenceNumber = jobPlan.SequenceNumber,
                    PlanSiteCode = jobPlan.SiteCode,
                    PlanSourceType = jobPlan.SourceType,
                    PlanType = jobPlan.AgreementType,
                });
        }

        public async Task<DownloadFile> GetJobPlanFile(string tempFileName, JobPlan jobPlan)
        {
            Log.Verbose("JobPlanService.GetJobPlanFile");
            // With sequence 12, version 3, type "MJP" and source type X, the URL becomes
            // "Epp/?planSeqNum=12&planVerNum=3&planType=MJP&planSourceType=X".
            string url = $"Epp/?planSeqNum={jobPlan.SequenceNumber}&planVerNum={jobPlan.VersionNumber}&planType={jobPlan.AgreementType}&planSourceType={jobPlan.SourceType}";
            return await GetFileAndMetaData(tempFileName, url);
        }

        /// <summary>
        /// A null plan does nothing. A plan with approval status "W" only shows the withdrawn alert
        /// and is neither downloaded nor marked viewed. Any other plan is downloaded and shown
        /// inside a progress dialog.
        /// </summary>
        public async Task JobPlan_Touched(Epp jobPlan)
        {
            if (jobPlan != null)
            {
                if ("W".Equals(jobPlan.JobSeekerApprovalStatus))
                {
                    _messageService.DisplayAlertMessageDialog("",
                        $"This {jobPlan.PlanType} has been withdrawn by the provider for update", false);
                }
                else
                {
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...", async () =>
                    {
                        DownloadFile approvedJobPlan;
                        // Uses the same prefix-plus-sequence form as the keep list in
                        // GetJobPlanList, so this file survives the next pruning as long as the
                        // plan is still returned by the API.
                        string eppFilename = $"{_fileNameEppPrefix}{jobPlan.PlanSequenceNumber}";
                        approvedJobPlan = await _jobSeekerService.GetFileEppAsync(eppFilename, jobPlan);

                        // The plan is marked viewed and the PDF opened only when the service
                        // reports that the file exists. A missing or failed download leaves
                        // IsViewed unchanged and opens nothing.
                        if (approvedJobPlan?.Exists == true)
                        {
                            jobPlan.IsViewed = true;
                            // Persisting IsViewed lets GetJobPlanList restore the grey, read state
                            // after the next API fetch, as long as the plan's last-update stamps
                            // are unchanged.
                            _eppDAL.Save(jobPlan);
                            _cacheProvider.Set("NavigateToJobPlans.JobPlan", jobPlan, _cacheProvider.ThirtySeconds);
                            // Only plan type "PNP" selects participation wording. Every other type
                            // is treated as a job plan.
                            bool isParticipationPlan = jobPlan.PlanType.Equals("PNP");

                            string eppViewTitle = isParticipationPlan ? "Participation Plan" : "Job Plan";
                            // The accept button appears only for plan status "P" with approval
                            // status "S", and only when no approval flag is cached for this plan's
                            // key. The flag written after a successful approval keeps the button
                            // hidden for that cache entry's thirty minutes.
                            bool showButton = jobPlan.PlanStatus.Equals("P") && jobPlan.JobSeekerApprovalStatus.Equals("S") &&
                                              !_cacheProvider.Get<bool>("Approved_Job_Plan_" + jobPlan.Key);

                            // The PdfModel travels as JSON in LinkItem.Data. ButtonText must stay
                            // identical to the string compared in the tap handler, because that
                            // text is how the handler tells the first tap from the accept tap.
                            _navigateToScreen.StartView(new LinkItem("View Job Plan", "PdfPage")
                            {
                                Data = Newtonsoft.Json.JsonConvert.SerializeObject(
                                    new PdfModel()
                                    {
                                        Title = $"{eppViewTitle}.",
                                        PDFFile = _fileService.GetFullFilePath(approvedJobPlan.FullFileName),
                                        ButtonText = "Agree to terms and conditions",
                                        ShowButton = showButton
                                    })
                            });

                            if (showButton)
                            {
                                // Subscribe to this page event so we can navigate to the T&C's
                                MessagingCenter.Unsubscribe<PdfVM>(this, "PdfPage.ButtonTapped");
                                // The handler works in two stages keyed on the button text. The
                                // original text opens the terms and conditions. Any other text,
                                // which the acceptance handler sets, posts the approval.
                                MessagingCenter.Subscribe<PdfVM>(this, "PdfPage.ButtonTapped", async (sender) =>
                                {
                                    if (sender.ButtonText.Equals("Agree to terms and conditions"))
                                    {
                                        _navigateToScreen.StartView(new LinkItem("Agree to terms and conditions", "TermsConditions")
                                        {
                                            Data = Newtonsoft.Json.JsonConvert.SerializeObject(
                                                new TermsAndConditions()
                                                {
                                                    Filename = isParticipationPlan ? "PNPTermsConditions.html" : "EppTermsConditions.html",
                                                    AcceptMessage = $"You must agree to the Terms and Conditions before you can Accept your {(isParticipationPlan ? "Participation" : "Job")} Plan."
                                                })
                                        });

                                        // When acceptance arrives, the handler relabels the same
                                        // PdfVM's button to "Accept Job Plan" or "Accept
                                        // Participation Plan" and then unsubscribes itself, so a
                                        // later acceptance elsewhere does not touch this page.
                                        MessagingCenter.Unsubscribe<string>("GenericStringSource", "TermsAndConditions_Accepted");
                                        MessagingCenter.Subscribe<string>(
                                            "GenericStringSource",
                                            "TermsAndConditions_Accepted",
                                            (acceptance) =>
                                            {
                                                sender.ButtonText =
                                                    "Accept " + (isParticipationPlan ? "Participation" : "Job") + " Plan";
                                                MessagingCenter.Unsubscribe<string>("GenericStringSource", "TermsAndConditions_Accepted");
                                            });
                                    }
                                    else
                                    {
                                        try
                                        {
                                            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Saving ...", async () =>
                                            {
                                                // The status is set to "M" before posting and stays
                                                // "M" on the local object even when the post returns
                                                // false.
                                                jobPlan.JobSeekerApprovalStatus = "M";
                                                CancellationTokenSource source = new CancellationTokenSource();
                                                var result = await _jobSeekerService.PostApproveEppAsync(source.Token, jobPlan);
                                                if (result)
                                                {
                                                    // On success, the handler flags the dashboard for
                                                    // refresh and confirms to the user. It then drops
                                                    // the tap subscription so the button cannot approve
                                                    // twice, and caches the approval flag that hides the
                                                    // button on reopening.
                                                    _jobSeekerService.DashboardCacheUpdateFor = Portable.Models.DashboardItems.DashboardCacheUpdateFor.JobPlanNavigation;
                                                    await _messageService.DisplayAlertMessageDialogForResult("",$"{(jobPlan.PlanType.Equals("PNP") ? "Participation" : "Job")} Plan successfully accepted.", "OK",null, false);
                                                    MessagingCenter.Unsubscribe<PdfVM>(this,"PdfPage.ButtonTapped");
                                                    _cacheProvider.Set("Approved_Job_Plan_" + jobPlan.Key, true, _cacheProvider.ThirtyMinutes);
                                                }
                                                else
                                                {
                                                    await _messageService.DisplayAlertMessageDialogForResult("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", "OK", null, false);
                                                }
                                                // The app returns from the PDF page whether the
                                                // approval succeeded or failed.
                                                _navigateToScreen.GoBack();
                                            });
                                        }
                                        catch (OperationCanceledException)
                                        {
                                            // no message
                                        }
                                    }
                                });
                            }
                        }
                    }, null, null);
                }
            }
        }

        /// <summary>
        /// Registers appearing, disappearing and touch handlers for one page title, so pages with
        /// different titles do not share handlers. Disappearing removes the refresh and touch
        /// handlers but leaves both lifecycle handlers in place, so the next appearance starts the
        /// cycle again.
        /// </summary>
        public void AssignListeners(string pageTitle)
        {
            #region OnAppearing

            // When this generic list page appears we need to fetch the data
            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{pageTitle}");
            MessagingCenter.Subscribe<GenericListVM>(this, $"GenericListVM.OnAppearing.{pageTitle}", (onAppearingSender) =>
            {
                MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{pageTitle}");
                MessagingCenter.Subscribe<GenericListVM>(
                    this,
                    $"GenericListVM.Refresh.{pageTitle}",
                    async (refreshSender) =>
                    {
                        Log.Verbose($"JobPlanService.ViewDidLoad: GenericListVM.Refresh.{pageTitle} event.");

                        // The whole model is rebuilt on every refresh rather than updated item by
                        // item.
                        refreshSender.Model = await GetJobPlanGenericListModel();

                        // Logs zero when Items is null.
                        Log.Verbose($"JobPlanService.ViewDidLoad: Refresh event, fetched {refreshSender.Items?.Count ?? 0} items.");

                        // The busy flag is cleared through Device.BeginInvokeOnMainThread because
                        // the awaited fetch may resume on a background thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            refreshSender.IsBusyRefreshing = false;
                        });
                    });
                // The touch handler that disappearing removed is registered again.
                AssignListeners(pageTitle);
            });
            #endregion

            #region OnDisappearing

            MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.OnDisappearing.{pageTitle}");
            MessagingCenter.Subscribe<GenericListVM>(
                this,
                $"GenericListVM.OnDisappearing.{pageTitle}",
                (sender) =>
                {
                    // remove any subscribers
                    MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{pageTitle}");
                    MessagingCenter.Unsubscribe<GenericListVM>(this, $"GenericListVM.Refresh.{pageTitle}");
                    MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{pageTitle}");
                });
            #endregion

            #region OnTouched

            MessagingCenter.Unsubscribe<GenericListVM, object>(this, $"GenericListVM.OnTouched.{pageTitle}");
            MessagingCenter.Subscribe<GenericListVM, object>(
                this,
                $"GenericListVM.OnTouched.{pageTitle}",
                async (sender, selected) =>
                {
                    // Any selection that is not an Epp is ignored.
                    var jobPlan = selected as Epp;
                    if (jobPlan != null)
                    {
                        await JobPlan_Touched(jobPlan);
                    }
                });
            #endregion
        }

        public async Task<GenericList> GetJobPlanGenericListModel()
        {
            // NoItemsInList holds the text for an empty result. Items is filled by the awaited
            // list build before the model is returned.
            GenericList model = new GenericList
            {
                Title = "Job Plans",
                NoItemsInList = "You have no Job Plan available.",
                FixedItemHeight = 70,
                IsPullToRefreshEnabled = true,
                HasSeperator = true,
                Items = await GetJobPlansForGenericList()
            };

            return model;
        }

        private async Task<List<GenericListItem>> GetJobPlansForGenericList()
        {
            // The code descriptions for "PTP" are requested only when at least one plan came back.
            // Otherwise an empty item list is returned.
            List<Epp> jobPlans = await GetJobPlanList();

            var items = new List<GenericListItem>();

            if (jobPlans?.Any() == true)
            {
                // Load the Job Plan Types from the API (come back as e.g. "MJP", "WEP", etc) WEP - Work Experience Place
                List<AdwCode> jobPlanTypes = await _adwService.GetAdwCodes("PTP");

                foreach (Epp jobPlan in jobPlans)
                {
                    // The title uses the description of the matching code and falls back to the
                    // raw plan type. For example, if the codes lack "WEP", the title reads "Type:
                    // WEP". Viewed plans get the grey colour and unviewed ones the darker colour.
                    // UserData carries the Epp back to the touch handler, which casts it.
                    items.Add(
                        new GenericListItem
                        {
                            Title =
                                $"Type: {jobPlanTypes?.FirstOrDefault(a => a.Code == jobPlan.PlanType)?.Description ?? jobPlan.PlanType}",
                            TitleColor = jobPlan.IsViewed ? "#7E7E7E" : "#191919",
                            SubTitle = $"Status: {jobPlan.StatusDescription}",
                            Description =
                                $"Status Date: {(jobPlan.PlanStatusAssignedDate.HasValue ? jobPlan.PlanStatusAssignedDate.Value.ToString("dd MMM yyyy") : string.Empty)}",
                            Image = GetImageForJobPlan(jobPlan),
                            ImageWidth = 40,
                            ImageSubText = GetImageSubText(jobPlan),
                            UserData = jobPlan,
                            UserDataType = typeof(Epp)
                        });
                }
            }

            return items;
        }

        /// <summary>
        /// Returns an empty list when not authenticated, on cancellation, or when the API returns
        /// null or no plans. In those cases no files are deleted and nothing is saved, so local
        /// data stays as it was.
        /// </summary>
        private async Task<List<Epp>> GetJobPlanList()
        {
            var jobPlans = new List<Epp>();

            if (AuthenticationController.IsAuthenticated)
            {
                try
                {
                    CancellationTokenSource source = new CancellationTokenSource();
                    var jobPlansFromAPI = await _jobSeekerService.GetEppListAsync(source.Token);

                    if (jobPlansFromAPI != null && jobPlansFromAPI.Any())
                    {
                        // Cache aording to the latest plans from the API
                        // Here we first need to make sure that we keep the files that will exist, and delete those that will not
                        var existingCachedFileKeepList = jobPlansFromAPI.Select(a => $"{_fileNameEppPrefix}{a.PlanSequenceNumber}").ToList();

                        // Delete the files but keep the prefixed 'keep list'
                        var eppsToDelete = _fileService.DeleteWithExclusions(fileNamePattern: $"{_fileNameEppPrefix}*", exclusions: existingCachedFileKeepList, true);
                        if (eppsToDelete.Any())
                        {
                            // If a file which will be deleted is in the _fileStorageService.CacheFileInfo list, it first needs to be removed, otherwise it will be downloaded from the BE again
                            foreach (var epp in eppsToDelete)
                            {
                                // Path.GetFileNameWithoutExtension reduces each returned path to
                                // the bare name, the same form used for download names. For
                                // example, a path ending in JobPlan5.pdf becomes JobPlan5.
                                _fileStorageService.RemoveCacheFileInfo(Path.GetFileNameWithoutExtension(epp));
                            }
                        }

                        // Grab the already-viewed items, and set the local API list to viewed if they exist
                        foreach (Epp eppItemViewed in _eppDAL.GetAll<Epp>())
                        {
                            Epp match = jobPlansFromAPI.Find(item => item.Key.Equals(eppItemViewed.Key));
                            if (match != null
                                && match.LastUpdateDate == eppItemViewed.LastUpdateDate
                                && match.LastUpdateTime == eppItemViewed.LastUpdateTime)
                            {
                                // Update the existing items state
                                match.IsViewed = eppItemViewed.IsViewed;
                            }
                        }

                        // Save the (updated) Epps from the WS
                        _eppDAL.BulkSave(jobPlansFromAPI);

                        jobPlans.AddRange(jobPlansFromAPI);
                    }
                }
                catch (OperationCanceledException) { }
            }

            return jobPlans;
        }

        /// <summary>
        /// Status "A" gives "Approved". Status "P" gives "Withdrawn" for approval status "W", and
        /// for "S" gives "Read" once viewed and an empty string before. Any other status or
        /// combination gives an empty string.
        /// </summary>
        private string GetImageSubText(Epp jobPlan)
        {
            string result = string.Empty;

            switch (jobPlan.PlanStatus)
            {
                case "A":
                    result = "Approved";
                    break;
                case "P":
                    if ("W".Equals(jobPlan.JobSeekerApprovalStatus))
                    {
                        result = "Withdrawn";
                    }
                    else if (jobPlan.JobSeekerApprovalStatus.Equals("S"))
                    {
                        result = jobPlan.IsViewed ? "Read" : string.Empty;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Uses the same branches as GetImageSubText but returns embedded image resource names. The
        /// two methods must stay in step so the icon and its caption agree, and unmatched cases get
        /// no image.
        /// </summary>
        private string GetImageForJobPlan(Epp jobPlan)
        {
            string result = string.Empty;
            switch (jobPlan.PlanStatus)
            {
                case "A":
                    result = "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_approved.png";
                    break;
                case "P":
                    if ("W".Equals(jobPlan.JobSeekerApprovalStatus))
                    {
                        result = "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_withdraw.png";
                    }
                    else if (jobPlan.JobSeekerApprovalStatus.Equals("S"))
                    {
                        result = jobPlan.IsViewed
                            ? "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_read.png"
                            : "Employment.Mobile.MIVELIA.Portable.Files.images.epp_status_new.png";
                    }
                    break;
            }

            return result;
        }
    }
}
