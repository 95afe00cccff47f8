/*
 * Calls the jobs web API and turns its results into list models for the app's screens. The thin
 * wrappers call the inherited Get/Post/Put/Delete helpers with relative paths, while GetJob, the
 * job search builders and the logo download build absolute URLs from
 * _webServiceClient.BaseServiceUriString. GetGenericJobsListModel builds a sortable GenericList
 * and passes it to GetVacanciesAsGenericListItems. That method runs the search, marks favourites
 * through UpdateVacanciesWithFavouriteJobs, and fills the items using code lookups and
 * ImageForVacancy. SearchJobs sends each request to one of three query builders, and
 * DownloadEmployLogo caches logos for ten minutes and falls back to a bundled placeholder image.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class VacancyService : BaseService, Interface.IVacancyService
    {
        /// <summary>
        /// These dependencies are expression-bodied properties, so ServiceFactory.Resolve runs
        /// again on every access rather than once per service instance.
        /// </summary>
        IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();
        DownloadFileDAL _downloadFileCache => ServiceFactory.Resolve<DownloadFileDAL>();
        FileService _fileService => ServiceFactory.Resolve<FileService>();

        public async Task<List<VacancySearchModel>> GetJobsOfInterest(int maxResults = 2)
        {
            return await Get<List<VacancySearchModel>>($"jobs/jobsofinterest?maxresults={maxResults}");
        }

        public async Task<VacancySearchResult> SearchVacancies(VacancySearchCriteria vacancySearchCriteria)
        {
            return await Post<VacancySearchCriteria, VacancySearchResult>("jobs/vacancysearch", vacancySearchCriteria);
        }

        public async Task<VacancyResult> GetVacancy(long vacancyId, string vacancyContext = "")
        {
            // When vacancyContext is left at its default, the query still carries the key with an
            // empty value, for example "vacancyId=7&vacancyContext=".
            return await Get<VacancyResult>($"jobs/vacancy?vacancyId={vacancyId}&vacancyContext={vacancyContext}");
        }


        public async Task<List<JobHistory>> GetFavouriteJobs()
        {
            return await Get<List<JobHistory>>("jobs/favouritejobs");
        }
        public async Task<bool> FavouriteJob(long vacancyId)
        {
            // The vacancy id goes both in the query string and as the request body.
            return await Put<long, bool>($"jobs/favouritejob?vacancyId={vacancyId}", vacancyId);
        }
        public async Task<bool> DeleteFavouriteJob(long vacancyId)
        {
            return await Delete<bool>($"jobs/favouritejob?vacancyId={vacancyId}");
        }
        public async Task LogVacancyView(long vacancyId)
        {
            // The bool returned by the server is discarded, so callers only learn whether the
            // request threw.
            await Post<long, bool>($"jobs/logvacancyview?vacancyId={vacancyId}", vacancyId);
        }

        /// <summary>
        /// When the user is not signed in, no request is made and the list carries a sign-in prompt
        /// as its empty text. Items stay unset whenever there are no favourites.
        /// </summary>
        public async Task<GenericList> GetGenericJobFavouritesListModel()
        {
            var genericList = new GenericList
            {
                Title = "Favourite Jobs",
                NoItemsInList = AuthenticationController.IsAuthenticated ? "You do not currently have any saved jobs." : "Please sign in to the app to see favourited jobs.",
                CanSort = true,
                HasSeperator = true,
                IsPullToRefreshEnabled = true
            };

            if (AuthenticationController.IsAuthenticated)
                await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Retrieving data ...", async () =>
                {
                    var favouriteJobs = await GetFavouriteJobs();
                    if (favouriteJobs != null && favouriteJobs.Any())
                    {
                        var count = favouriteJobs.Count();
                        // The count is formatted with digit grouping, and the plural "s" is
                        // dropped only for exactly one, giving "1 favourited job" or "12
                        // favourited jobs".
                        genericList.Description = $"{count:n0} favourited job{(count != 1 ? "s" : string.Empty)}";
                        var genericListItems = new List<GenericListItem>();
                        foreach (var favouriteJob in favouriteJobs)
                        {
                            genericListItems.Add(new GenericListItem
                            {
                                Title = favouriteJob.JobTitle,
                                SubTitle = favouriteJob.ExpiryDate.IsNullOrEmpty() ? string.Empty : "Expires on " + favouriteJob.ExpiryDate.Value.ToString("dd MMM yyyy"),
                                Description = "Favourited on " + favouriteJob.JobFavouriteDate.ToString("dd MMM yyyy") + (favouriteJob.ViewedOn.IsNullOrEmpty() ? string.Empty : ", last viewed on " + favouriteJob.ViewedOn.Value.ToString("dd MMM yyyy")),
                                UserData = favouriteJob,
                                UserDataType = typeof(JobHistory)
                            });
                        }
                        genericList.Items = genericListItems;
                    }
                });

            return genericList;
        }
        /// <summary>
        /// Each sort label maps to the VacancySearchOrder value that the list view hands back when
        /// the user picks it. The images are embedded resource names, not file paths.
        /// </summary>
        public async Task<GenericList> GetGenericJobsListModel(VacancySearchCriteria vacancySearchCriteria)
        {
            var genericList = new GenericList
            {
                Title = vacancySearchCriteria.IsHarvestJob ? "Harvest Job List" : "Jobs List",
                NoItemsInList = "No jobs found. Please refine your search.",
                CanSort = true,
                SortBy = new Dictionary<string, object>
                    {
                        { "Date ascending", VacancySearchOrder.DateAddedAscending },
                        { "Date descending", VacancySearchOrder.DateAddedDescending },
                        { "Title ascending", VacancySearchOrder.TitleAscending },
                        { "Title descending", VacancySearchOrder.TitleDescending },
                        { "Location ascending", VacancySearchOrder.LocationAscending },
                        { "Location descending", VacancySearchOrder.LocationDescending },
                    },
                IsPullToRefreshEnabled = true,
                HasSeperator = true,
                LoadingImage = "Employment.Mobile.MIVELIA.Portable.Files.images.animated_loading_symbol.gif",
                ErrorImage = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png",
            };
            return await GetVacanciesAsGenericListItems(genericList, vacancySearchCriteria);
        }

        /// <summary>
        /// Fills the caller's list and returns it. Any exception is logged and the list is returned
        /// with whatever was set before the failure, so callers never see a throw from here.
        /// </summary>
        public async Task<GenericList> GetVacanciesAsGenericListItems(GenericList genericList, VacancySearchCriteria vacancySearchCriteria)
        {
            try
            {
                // The first code lookup runs before the search, and its result is not used in this
                // method.
                await _adwService.GetAdwCodes("SFD", true);

                //search jobs
                var vacancySearchResult = await SearchVacancies(vacancySearchCriteria);

                // The description and items are only set when the search returns at least one
                // result. Otherwise the list keeps its NoItemsInList text.
                if (vacancySearchResult != null && vacancySearchResult.Results?.Any() == true)
                {
                    //get the favourite jobs
                    if (AuthenticationController.IsAuthenticated)
                    {
                        List<JobHistory> favouriteJobs = null;
                        // A failure loading favourites is caught separately so the search results
                        // still display. favouriteJobs stays null, and
                        // UpdateVacanciesWithFavouriteJobs then leaves the flags as the search
                        // returned them.
                        try
                        {
                            favouriteJobs = await GetFavouriteJobs();
                        }
                        catch (Exception ex) { Log.Error(ex, $"VacancyService.GetVacanciesAsGenericListItems: Exception searching using {vacancySearchCriteria}"); }

                        UpdateVacanciesWithFavouriteJobs(vacancySearchResult, favouriteJobs);
                    }

                    var vacanciesFound = vacancySearchResult.Results.Count();
                    // Inside this branch the count is at least 1, so the test "> 1" yields "Found
                    // 1 job" or "Found 5 jobs".
                    genericList.Description = $"Found {vacanciesFound:n0} job{(vacanciesFound > 1 ? "s" : string.Empty)}";
                    //get the dictionary for adding work types to the vacancy subtitle
                    var benefits = await _adwService.GetAdwCodes("TFP", true);
                    //get payrates dictionary
                    await _adwService.GetAdwCodes("SAL", true);
                    genericList.Items = new List<GenericListItem>();
                    foreach (var model in vacancySearchResult.Results)
                    {
                        // The work type code is matched against the "TFP" code list, and its
                        // Description is appended to the suburb, as in "Suburb | Description".
                        // When WorkType is null or has no match, only the suburb is shown.
                        var work = model.WorkType == null ? null : benefits?.FirstOrDefault(a => a.Code.Equals(model.WorkType));
                        var workType = work?.Description ?? string.Empty;
                        genericList.Items.Add(new GenericListItem
                        {
                            Title = model.VacancyTitle.Trim(),
                            SubTitle = model.VacancySuburb + (string.IsNullOrEmpty(workType) ? string.Empty : $" | {workType}"),
                            Description = model.VacancyAnnotatedDescription.Trim(),
                            Image = ImageForVacancy(model),
                            ImageWidth = 50,
                            UserData = model,
                            UserDataType = typeof(VacancySearchModel)
                        });
                    }
                }
            }
            catch (Exception ex) { Log.Error(ex, $"JobService.GetVacanciesAsGenericListItems: Exception searching using {vacancySearchCriteria}"); }

            return genericList;
        }

        /// <summary>
        /// Copies the viewed and favourite flags onto each search result whose VacancyId equals a
        /// favourite's JobID. Results with no match are set to false for both flags. A null or
        /// empty favourites list leaves every result untouched.
        /// </summary>
        protected void UpdateVacanciesWithFavouriteJobs(VacancySearchResult vacancySearchResult, List<JobHistory> favouriteJobs)
        {
            if(favouriteJobs?.Any() == true)
            {
                foreach (var model in vacancySearchResult.Results)
                {
                    var favouriteJob = favouriteJobs.FirstOrDefault(a => a.JobID == model.VacancyId);
                    model.IsViewed = favouriteJob?.IsViewed ?? false;
                    model.IsFavourite = favouriteJob?.IsFavourite ?? false;
                }
            }
        }

        public async Task<JobDetails> GetJob(long id)
        {
            // Unlike the relative-path wrappers above, this builds an absolute URL and calls the
            // web client directly.
            var uri = string.Format("{0}Jobs/{1}", _webServiceClient.BaseServiceUriString, id);
            return await _webServiceClient.GetAsync<JobDetails>(uri);
        }

        /// <summary>
        /// Returns either a placeholder resource name or the base service URI with the vacancy's
        /// relative logo path appended. The logo is used when RelativeLogoUrl is present and the
        /// vacancy is either not a work-experience job or has no BrokerEmployerId.
        /// </summary>
        public string ImageForVacancy(VacancyModel vacancyModel)
        {
            string imageSource = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png";
            if (!string.IsNullOrEmpty(vacancyModel.RelativeLogoUrl))
            {
                if (!vacancyModel.IsWorkExperienceJob || (vacancyModel.IsWorkExperienceJob && !vacancyModel.BrokerEmployerId.HasValue))
                {
                    imageSource = _webServiceClient.BaseServiceUriString + vacancyModel.RelativeLogoUrl;
                }
            }
            Log.Verbose("JobService.ImageForVacancy: Image source:" + imageSource);

            return imageSource;
        }

        /// <summary>
        /// Returns either a cached file name or the placeholder resource name. An empty logo, a
        /// brokered vacancy, or an "empid" logo with EmployerID 0 returns the placeholder straight
        /// away without any network call.
        /// </summary>
        public async Task<string> DownloadEmployLogo(Job job)
        {
            var filename = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png";
            if (string.IsNullOrEmpty(job.EmployerLogo)
                || job.IsBrokeredVacancy
                || (job.EmployerLogo.StartsWith("empid", StringComparison.Ordinal) && job.EmployerID == 0))
                return filename;

            // The web client's error-message flag is saved here and restored in finally, so the
            // temporary suppression below never outlasts this call.
            var show = _webServiceClient.ShowErrorMsg;
            try
            {
                GetMiveliaSiteBaseUrl();
                // For "empid" logos the employer id names the file, so EmployerID 42 gives
                // "EmployerLogo_42.png". Otherwise the logo text itself is embedded in the name.
                filename = $"EmployerLogo_{(job.EmployerLogo.StartsWith("empid", StringComparison.Ordinal) ? string.Format("{0}", job.EmployerID) : job.EmployerLogo)}.png";
                var downloadFile = _downloadFileCache.Get<DownloadFile>(filename);
                // The file name is the cache key. A missing entry, or one last updated more than
                // ten minutes ago, triggers a new download.
                if (downloadFile == null || downloadFile.LastUpdatedDate.AddMinutes(10.0) < DateTimeHelper.CurrentDateTime)
                {
                    _webServiceClient.ShowErrorMsg = false;
                    var previousTimeout = _webServiceClient.HttpClient.Timeout;
                    // The client's timeout is shortened to ten seconds for the logo request and
                    // then set back to the value saved just before.
                    _webServiceClient.HttpClient.Timeout = new TimeSpan(0, 0, 10);
                    var employerImageWebUrl = $"{_webServiceClient.BaseServiceUriString}jobs/logo?{job.EmployerLogo}";
                    downloadFile = await _webServiceClient.GetFileAndReturnMetadataAsync(filename, employerImageWebUrl);
                    _webServiceClient.HttpClient.Timeout = previousTimeout;
                    if (downloadFile != null && downloadFile.Exists)
                    {
                        // Only a download that produced an existing file is stamped with the
                        // current time and saved, so a failed download is retried on the next
                        // call.
                        downloadFile.LastUpdatedDate = DateTimeHelper.CurrentDateTime;
                        _downloadFileCache.Save(downloadFile);
                    }
                }
                else downloadFile.Exists = _fileService.Exists(downloadFile.FullFileName);

                //if file cannot be downloaded, set filename to dummy image
                if (downloadFile == null || !downloadFile.Exists || (downloadFile.ContentType?.ToLowerInvariant().Contains("gif")??false))
                {
                    filename = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "JobService.DownloadEmployLog");
                filename = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png";
            }
            finally
            {
                _webServiceClient.ShowErrorMsg = show;
            }

            return filename;
        }

        /// <summary>
        /// Dispatches on SearchType: "QuickSearch" and the harvest code get their own builders, and
        /// any other value uses the advanced search.
        /// </summary>
        public async Task<JobList> SearchJobs(JobSearchCriteria jsc)
        {
            JobList jobList;
            if (jsc.SearchType.Equals("QuickSearch"))
            {
                jobList = await QuickSearch(jsc);
            }
            else if (jsc.SearchType.Equals(AdwCodeValue.HarvestLabourServices))
            {
                jobList = await HarvestJobSearch(jsc);
            }
            else
            {
                jobList = await AdvancedSearch(jsc);
            }

            return jobList;
        }

        public async Task<OccupationIndicators> GetOccupationIndicators(string anzcoCode)
        {
            // The ANZSCO code is placed as a path segment, not as a query parameter.
            var uri = _webServiceClient.BaseServiceUriString + $"joboutlook/occupations/{anzcoCode}/indicators";
            OccupationIndicators jobOutlook = await _webServiceClient.GetAsync<OccupationIndicators>(uri);
            return jobOutlook;
        }

        private async Task<JobList> AdvancedSearch(JobSearchCriteria jsc)
        {
            // The query starts as a template of empty "key=" pairs, and each pair is filled in by
            // replacing its "key=" text. Parameters that are never filled are still sent, with
            // empty values.
            var url = _webServiceClient.BaseServiceUriString +
                      "Jobs?Keyword=&LocCode=&Lat=&Lng=&Radius=&occupationCode=&jobTypeCode=&tenureCode=&salaryCode=&jobAgeDays=&exBusOppsAndComms=&" +
                      "excludeExternal=&" +
                      "SortBy=&Page=";

            // Only the keyword is URI-escaped, which also turns any '=' it contains into %3D, so
            // free text cannot match a later "key=" replacement.
            url = url.Replace("Keyword=", "Keyword=" + Uri.EscapeDataString(jsc.Keyword));
            url = url.Replace("LocCode=", "LocCode=" + jsc.LocationCode);
            // Coordinates and radius are sent only when both latitude and longitude differ from
            // zero by more than 0.0000001. Otherwise all three stay empty.
            if (!jsc.Longitude.AlmostEquals(0, 0.0000001) && !jsc.Latitude.AlmostEquals(0, 0.0000001))
            {
                // Invariant formatting keeps '.' as the decimal separator whatever the device
                // culture is.
                url = url.Replace("Lng=", FormattableString.Invariant($"Lng={jsc.Longitude}"));
                url = url.Replace("Lat=", FormattableString.Invariant($"Lat={jsc.Latitude}"));
                url = url.Replace("Radius=", $"Radius={jsc.Radius}");
            }
            url = url.Replace("occupationCode=", "occupationCode=" + jsc.OccupationCode);
            url = url.Replace("jobTypeCode=", "jobTypeCode=" + jsc.JobTypeCode);
            url = url.Replace("tenureCode=", "tenureCode=" + jsc.TenureCode);
            url = url.Replace("salaryCode=", "salaryCode=" + jsc.SalaryTypeCode);
            // NewJobFlag overrides the selected age code with a fixed value of 2.
            url = url.Replace("jobAgeDays=", jsc.NewJobFlag ? "jobAgeDays=2" : "jobAgeDays=" + jsc.JobAgesCode);
            // The bool is formatted by string.Format, so the server receives "True" or "False".
            url = url.Replace("exBusOppsAndComms=", string.Format("exBusOppsAndComms={0}", jsc.ExcludeCommissionJobsFlag));
            //Exclude jobs retrieved from external sources
            if (jsc.ExcludeExternalJobs)
            {
                // excludeExternal stays empty unless exclusion is requested. No "false" value is
                // ever sent.
                url = url.Replace("excludeExternal=", "excludeExternal=true");
            }
            url = url.Replace("SortBy=", "SortBy=" + jsc.SortByCode);
            url = url.Replace("Page=", $"Page={jsc.Page}");

            return await _webServiceClient.GetAsync<JobList>(url);
        }

        /// <summary>
        /// Builds the same URL as AdvancedSearch with only the keyword, location, coordinate, sort
        /// and page parameters.
        /// </summary>
        private async Task<JobList> QuickSearch(JobSearchCriteria jsc)
        {
            var url = _webServiceClient.BaseServiceUriString +
                      "Jobs?Keyword=&LocCode=&Lat=&Lng=&Radius=&SortBy=&Page=";

            url = url.Replace("Keyword=", "Keyword=" + Uri.EscapeDataString(jsc.Keyword));
            url = url.Replace("LocCode=", "LocCode=" + jsc.LocationCode);
            if (!jsc.Longitude.AlmostEquals(0, 0.0000001) && !jsc.Latitude.AlmostEquals(0, 0.0000001))
            {
                url = url.Replace("Lng=", FormattableString.Invariant($"Lng={jsc.Longitude}"));
                url = url.Replace("Lat=", FormattableString.Invariant($"Lat={jsc.Latitude}"));
                url = url.Replace("Radius=", $"Radius={jsc.Radius}");
            }
            url = url.Replace("SortBy=", "SortBy=" + jsc.SortByCode);
            url = url.Replace("Page=", $"Page={jsc.Page}");

            return await _webServiceClient.GetAsync<JobList>(url);
        }

        /// <summary>
        /// Harvest searches send only the state, the sort code and the page number.
        /// </summary>
        private async Task<JobList> HarvestJobSearch(JobSearchCriteria jsc)
        {
            var url = _webServiceClient.BaseServiceUriString +
                      "Jobs?State=&SortBy=&Page=";

            url = url.Replace("State=", "State=" + jsc.State);
            url = url.Replace("SortBy=", "SortBy=" + jsc.SortByCode);
            url = url.Replace("Page=", $"Page={jsc.Page}");

            return await _webServiceClient.GetAsync<JobList>(url);
        }

        /// <summary>
        /// Falls back to a fixed base URL. When the "ShareJobDetails" setting is present, it keeps
        /// that setting's text up to the first '/' found from index 8 on. For a URL with an
        /// 8-character scheme prefix, that leaves the scheme and host.
        /// </summary>
        private string GetMiveliaSiteBaseUrl()
        {
            var baseUrl = "https://portal.example";
            var url = _appSettingsService.Get("ShareJobDetails");
            if (!string.IsNullOrWhiteSpace(url))
            {
                var index = url.IndexOf('/', 8);
                if (index >= 0) baseUrl = url.Substring(0, index);
            }
            return baseUrl;
        }
    }
}
