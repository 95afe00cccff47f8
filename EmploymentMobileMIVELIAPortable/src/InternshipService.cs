/*
 * Wraps the internship endpoints of a REST backend (vacancy search, vacancy details, agreements
 * and their PDFs, eligibility and feedback) by building relative request paths and handing them to
 * the Get, Put and GetFileAndMetaData calls inherited from BaseService. The search path runs from
 * GetGenericInternshipListModel, which sets up the list's display text and images, into
 * GetInternshipsAsGenericList. That method fills in location data on the criteria, calls
 * SearchVacancies, downloads each employer logo and maps every job to a list item.
 * GetVacancyAsVacancyResult and GetInternshipAsVacancySearchModel map backend jobs into the app's
 * vacancy models and tag them with vacancy type "IN".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.SystemPortable.Helpers;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class InternshipService : BaseService, IInternshipService
    {
        /// <summary>
        /// Both services are expression-bodied properties, so ServiceFactory.Resolve runs on every
        /// read and the class keeps no service instances of its own.
        /// </summary>
        ILocationService _locationService => ServiceFactory.Resolve<ILocationService>();
        IVacancyService _vacancyService => ServiceFactory.Resolve<IVacancyService>();

        /// <summary>
        /// Radius is sent exactly as given. The search helper below passes kilometres times 1000.
        /// The codes are put into the query string without URL-encoding.
        /// </summary>
        public async Task<JobList> SearchVacancies(float lat, float lon, int radius, string industryCode = "", string occupationCode = "", int pageNumber = 1, int pageSize = 200)
        {
            // FormattableString.Invariant formats the float coordinates with the invariant
            // culture, so -33.87 is written as "-33.87" even on a device whose culture uses a
            // comma as the decimal separator.
            var request = FormattableString.Invariant($"v1/internship/vacancies?lat={lat}&lon={lon}&radius={radius}&industryCode={industryCode}&occupationCode={occupationCode}&pageNumber={pageNumber}&pageSize={pageSize}");
            
            // The response is deserialised by the inherited Get into a JobList, whose Jobs
            // collection the list builder below reads.
            return await Get<JobList>(request);
        }
    
        public async Task<JobDetails> GetVacancy(long vacancyId)
        {
            // Fetches the full details of a single vacancy, which GetVacancyAsVacancyResult then
            // maps into a VacancyResult.
            return await Get<JobDetails>($"v1/internship/vacancies/{vacancyId}");
        }

        public async Task<List<InternshipAgreement>> GetInternshipAgreements()
        {
            return await Get<List<InternshipAgreement>>("v1/internship/agreements");
        }

        /// <summary>
        /// tempFileName is passed unchanged to GetFileAndMetaData together with the agreement's PDF
        /// path.
        /// </summary>
        public async Task<DownloadFile> GetInternshipAgreementPDF(string tempFileName, string agreementReferralId)
        {
            return await GetFileAndMetaData(tempFileName, $"v1/internship/agreements/{agreementReferralId}/pdf");
        }
        
        /// <summary>
        /// Approve an internship agreement to state Approved
        /// </summary>
        /// <param name="agreementReferralId"></param>
        /// <returns>bool? the state of the Approve after calling the endpoint</returns>
        public async Task<bool?> ApproveInternshipAgreement(string agreementReferralId) 
        {
            // An empty string is sent as the PUT body. A null result means the call returned no
            // state.
            return await Put<string, bool?>($"v1/internship/agreements/{agreementReferralId}/approve", String.Empty);
        }
    
        /// <summary>
        /// The nullable result lets callers tell a missing answer apart from an explicit false.
        /// </summary>
        public async Task<bool?> IsJskEligibleForInternship()
        {
            return await Get<bool?>($"v1/internship/eligibility");
        }
        
        /// <summary>
        /// Returns the feedback items recorded against one agreement referral id.
        /// </summary>
        public async Task<List<AgreementInternshipFeedbackItem>> GetInternshipAgreementFeedbackItems(string agreementReferralId) {
            return await Get<List<AgreementInternshipFeedbackItem>>($"v1/internshipfeedback/{agreementReferralId}");
        }
           
        /// <summary>
        /// Although named Post, this sends a PUT with the item as the body and returns the item the
        /// backend sends back.
        /// </summary>
        public async Task<AgreementInternshipFeedbackItem> PostInternshipFeedback(AgreementInternshipFeedbackItem agreementInternshipFeedbackItem) {
            return await Put<AgreementInternshipFeedbackItem, AgreementInternshipFeedbackItem>($"v1/internshipfeedback", agreementInternshipFeedbackItem);
        }                

        /// <summary>
        /// The image values are embedded resource names, and the text is what the list shows when
        /// it is titled or empty.
        /// </summary>
        public async Task<GenericList> GetGenericInternshipListModel(JobSearchCriteria jobSearchCriteria)
        {
            var genericList = new GenericList()
            {
                Title = "Internship List",
                NoItemsInList = "No internships found. Please refine your search.",
                IsPullToRefreshEnabled = true,
                HasSeperator = true,
                LoadingImage = "Employment.Mobile.MIVELIA.Portable.Files.images.animated_loading_symbol.gif",
                ErrorImage = "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png"
            };
            return await GetInternshipsAsGenericList(genericList, jobSearchCriteria);
        }

        /// <summary>
        /// Refresh data for internships found
        /// </summary>
        /// <param name="genericList">A generic wrapper of internships found</param>
        /// <param name="jobSearchCriteria">criteria for internships</param>
        /// <returns></returns>
        public async Task<GenericList> GetInternshipsAsGenericList(GenericList genericList, JobSearchCriteria jobSearchCriteria)
        {
            // A null criteria skips every request and returns the list exactly as passed in. The
            // radius is cast to int before it is multiplied, so 12.7 km becomes 12 and is then
            // sent as 12000.
            if (jobSearchCriteria != null)
            {
                // Location codes are processed first so that the latitude, longitude and radius
                // used below are filled in.
                await LocationHelper.ProcessLocationCode(jobSearchCriteria);

                // A three-character occupation code is sent as the industry code, and anything
                // else goes as the occupation code. Only the first page of 15 is requested, so the
                // count shown is at most 15.
                var jobs = jobSearchCriteria.OccupationCode?.Length == 3
                    ? await SearchVacancies((float)jobSearchCriteria.Latitude, (float)jobSearchCriteria.Longitude, (int)jobSearchCriteria.Radius * 1000, jobSearchCriteria.OccupationCode, string.Empty, 1, 15)
                    : await SearchVacancies((float)jobSearchCriteria.Latitude, (float)jobSearchCriteria.Longitude, (int)jobSearchCriteria.Radius * 1000, string.Empty, jobSearchCriteria.OccupationCode ?? string.Empty, 1, 15);

                // Covers a null response, a null Jobs collection and an empty one alike, so any of
                // these leaves the list untouched.
                if (jobs?.Jobs?.Any() == true)
                {
                    // Count() walks Jobs again, and the foreach below walks it a third time.
                    var numberOfJobs = jobs.Jobs.Count();
                    // Examples: 1 gives "Found 1 internship", and 15 gives "Found 15 internships".
                    genericList.Description = $"Found {numberOfJobs:n0} internship{(numberOfJobs > 1 ? "s" : string.Empty)}";

                    // Items is only replaced when results exist. Otherwise the list passed in
                    // keeps its earlier items and description.
                    genericList.Items = new List<GenericListItem>();

                    // Logos are awaited one after another, so items keep the order the backend
                    // returned and the total time grows with the number of jobs, at most 15 here.
                    // A job with zero available positions gets an empty description, and each item
                    // carries a VacancySearchModel as UserData for whatever handles the tap.
                    foreach (var job in jobs.Jobs)
                    {
                        //fetch employer logo
                        var employLogo = await _vacancyService.DownloadEmployLogo(job);

                        //add the job to search result
                        genericList.Items.Add(new GenericListItem
                        {
                            Title = job.Title,
                            SubTitle = job.Location,
                            Description = job.AvailablePosition > 0 ? $"Positions Available: {job.AvailablePosition}" : string.Empty,
                            Image = employLogo,
                            ImageWidth = 50,
                            UserData = GetInternshipAsVacancySearchModel(job),
                            UserDataType = typeof(VacancySearchModel)
                        });
                    }
                }
            }

            return genericList;
        }        
        
        /// <summary>
        /// Reuses GetVacancy and returns null when it yields nothing, so callers must check for
        /// null before reading VacancyModel.
        /// </summary>
        public async Task<VacancyResult> GetVacancyAsVacancyResult(long vacancyId)
        {
            var vacancy = await GetVacancy(vacancyId);
            // DaysOld counts the days from DateAdded to the current date, and VacancyType is fixed
            // to "IN" so the result is marked as an internship.
            if (vacancy != null)
            {
                return new VacancyResult()
                {
                    DaysOld = DateTimeHelper.GetDaysDifference(DateTimeHelper.CurrentDate, vacancy.DateAdded),
                    VacancyModel = new VacancyModel
                    {
                        VacancyId = vacancy.JobID,
                        ExpiryDate = vacancy.ExpiredDate,
                        IsFavourite = vacancy.IsFavourite,
                        IsViewed = vacancy.IsViewed,
                        PositionsAvailable = Convert.ToInt32(vacancy.AvailablePosition),
                        IsNewJob = vacancy.JobAge.IsNew,
                        VacancyType = "IN",
                        VacancyTitle = vacancy.Title,
                        VacancySuburb = vacancy.Location,
                        VacancyState = vacancy.StateCode,
                        WorkType = vacancy.JobType,
                        VacancyDescription = vacancy.Description,
                        BrokerName = vacancy.BrokerName,
                        HostName = vacancy.HostName,
                        IsExternalJob = vacancy.IsExternal,
                        Salary = vacancy.Salary,
                        JobHoursDescription = vacancy.HoursDesc,
                        Source = vacancy.Source,
                        CreationDate = vacancy.DateAdded,
                        ModifiedDate = vacancy.LastModified,
                        AnszcoCode = vacancy.OccupationCode,
                        WebsiteUrl = vacancy.EmployerWebUrl
                    }
                };
            }
            // Reached when the backend returns no vacancy for the given id.
            return null;
        }

        /// <summary>
        /// Produces the lighter search model stored on each list item. Id is the numeric JobID
        /// written as a string, and DaysOld is narrowed to a short with Convert.ToInt16.
        /// </summary>
        VacancySearchModel GetInternshipAsVacancySearchModel(Job job)
        {
            if (job != null)
            {
                return new VacancySearchModel()
                {
                    Id = $"{job.JobID}",
                    VacancyId = job.JobID,
                    ExpiryDate = job.ExpiredDate,
                    IsFavourite = job.IsFavourite,
                    IsViewed = job.IsViewed,
                    PositionsAvailable = Convert.ToInt32(job.AvailablePosition),
                    IsNewJob = job.JobAge.IsNew,
                    DaysOld = Convert.ToInt16(DateTimeHelper.GetDaysDifference(DateTimeHelper.CurrentDate, job.DateAdded)),
                    VacancyType = "IN"
                };
            }
            // A null job yields null, which then becomes the item's UserData while UserDataType
            // still names VacancySearchModel.
            return null;
        }
    }
}
