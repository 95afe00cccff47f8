/*
 * Builds the compliance and participation-history data that screens display. It pulls raw data
 * from job seeker, job application and ADW services, which are resolved from ServiceFactory each
 * time their properties are read. GetParticipationHistory fetches the first page and primes the
 * paging state (events, HasMore, page) that LoadMoreEvents then reads, so it has to run before any
 * further pages are requested. GetComplianceStatusViewModel fetches whichever inputs it was not
 * given, then maps the pre-compliance or compliance zone to an embedded image resource name, a
 * title and reminder text. The remaining methods turn one history event into a details view model,
 * pick an HTML help file by digital type, and derive a dismissal id and expiry from the latest
 * re-engagement requirement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.Digital;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Service that provides info on JobSeeker's Participation and Compliance history
    /// </summary>
    /// <seealso cref="Employment.Mobile.MIVELIA.Portable.Services.Interface.IParticipationHistoryService" />
    public class ParticipationHistoryService : IParticipationHistoryService
    {
        /// <summary>
        /// Next page number to request from LoadMoreEvents. GetParticipationHistory always fetches
        /// page 1 and then sets this to 2.
        /// </summary>
        int page = 1;

        /// <summary>
        /// Holds the non-compliance events from the latest non-null GetParticipationHistory
        /// response. LoadMoreEvents does not append to this list; it returns each later page in its
        /// own result.
        /// </summary>
        protected List<ParticipationHistoryItem> events;

        /// <summary>
        /// Service for JobSeeker tasks
        /// </summary>
        IJobSeekerService _jobSeekerService
            => ServiceFactory.Resolve<IJobSeekerService>();

        /// <summary>
        /// Service for Job Application tasks
        /// </summary>
        IJobApplicationService _jobApplicationService
            => ServiceFactory.Resolve<IJobApplicationService>();

        /// <summary>
        /// ADW Service to get latest text
        /// </summary>
        /// <value>The adw service.</value>
        IAdwService _adwService
            => ServiceFactory.Resolve<IAdwService>();

        /// <summary>
        /// Gets or sets a value indicating whether this instance has more.
        /// </summary>
        /// <value><c>true</c> if this instance has more; otherwise, <c>false</c>.</value>
        public bool HasMore { get; set; }

        /// <summary>
        /// Gets the compliance status information
        /// </summary>
        /// <returns>ParticipationHistoryViewModel containing details on ComplianceStatus and NonComplianceEvents</returns>
        public async Task<ParticipationHistoryViewModel> GetParticipationHistory()
        {
            // Asks for page 1 with a page size of 50. LoadMoreEvents uses the same size, so the
            // page numbers it sends line up with this first page.
            var participationHistory = await _jobSeekerService.GetParticipationHistory(1, 50);

            // When the service returns null, events, HasMore and page keep whatever values they
            // had before, and the caller gets that null back.
            if (participationHistory != null)
            {
                events = participationHistory.NonComplianceEvents;
                // A NextPage above zero means the server has at least one more page. Zero or a
                // negative value ends paging.
                HasMore = participationHistory.NextPage > 0;
                // Setting page back to 2 on every call means a fresh load restarts paging, so the
                // next LoadMoreEvents asks for page 2 and not for the page after the last one
                // loaded.
                page = 2;
            }

            // Returned even when null, so callers such as GetComplianceStatusViewModel must handle
            // a missing history.
            return participationHistory;
        }

        /// <summary>
        /// Gets the compliance status.
        /// </summary>
        /// <returns>The participation history.</returns>
        public async Task<ComplianceStatus> GetComplianceStatusAsync()
        {
            return await _jobSeekerService.GetComplianceStatusAsync();
        }

        /// <summary>
        /// Gets the compliance characteristics.
        /// </summary>
        /// <returns>The participation history.</returns>
        public async Task<ComplianceCharacteristics> GetComplianceCharacteristics()
        {
            return await _jobSeekerService.GetComplianceCharacteristics();
        }

        /// <summary>
        /// Loads more events.
        /// </summary>
        /// <returns>List of NonCompliance events</returns>
        /// <remarks>Loads more non compliance events</remarks>
        public async Task<ListResult<ParticipationHistoryItem>> LoadMoreEvents()
        {
            //create a new one each time
            var result = new ListResult<ParticipationHistoryItem>();

            // This checks the service's own HasMore, which only GetParticipationHistory or a
            // caller sets. The response's flag is written to result.HasMore instead, so callers
            // learn about the end of paging from the returned result.
            if (HasMore)
            {
                // Uses the same page size of 50 as the first request. The page number comes from
                // the shared field, not from the caller.
                var participationHistory = await _jobSeekerService.GetParticipationHistory(page, 50);

                // If the call returns null, result keeps its default Items and HasMore, and page
                // is not advanced, so the next call asks for the same page again.
                if (participationHistory != null)
                {
                    result.Items = participationHistory.NonComplianceEvents;
                    result.HasMore = participationHistory.NextPage > 0;
                    // Worked sequence: after GetParticipationHistory, page is 2. The first
                    // LoadMoreEvents requests page 2 and leaves page at 3, the next requests page
                    // 3, and so on.
                    page++;
                }
            }
            else
            {
                // Set explicitly so a caller sees a definite end of paging without any service
                // call being made.
                result.HasMore = false;
            }

            return result;
        }

        /// <summary>
        /// Gets the compliance banner image.
        /// </summary>
        /// <returns>The compliance banner image.</returns>
        /// <param name="complianceStatus">Compliance status.</param>
        public string GetComplianceBannerImage(ComplianceStatus complianceStatus)
        {
            // Stays empty when no case matches, for example a pre-compliance zone with no case
            // below or a compliance zone not listed. Callers then receive an empty resource name.
            var image = string.Empty;
            // A pre-compliance zone other than NA takes priority over the compliance
            // zone. In that case the compliance zone is never looked at.
            if (complianceStatus.JobSeekerPreComplianceZone != JobSeekerPreComplianceZone.NA)
            {
                switch (complianceStatus.JobSeekerPreComplianceZone)
                {
                    case JobSeekerPreComplianceZone.Voluntary:
                        image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_voluntary.png";
                        break;

                    case JobSeekerPreComplianceZone.ThinkTime:
                        image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_thinktime.png";
                        break;
                }
            }
            else
            {
                switch (complianceStatus.JobSeekerComplianceZone)
                {
                    case JobSeekerComplianceZone.PaymentSuspended:
                        // A confirmed suspension shows the suspended image. An unconfirmed one
                        // shows the on-hold image, which GetComplianceStatusViewModel pairs with
                        // its "about to go on hold" title.
                        image = (complianceStatus.IsConfirmed) ? "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentsuspended.png" : "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentonhold.png";
                        break;

                    case JobSeekerComplianceZone.PenaltyZone:
                        image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_penaltyzone.png";
                        break;

                    case JobSeekerComplianceZone.DemeritZone:
                        // The confirmed demerit count is placed into the resource name. For
                        // example, ConfirmedDemerits of 2 gives "...cs_2demeritstatus.png", and 0
                        // gives "...cs_0demeritstatus.png".
                        image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_{{DEMERITS}}demeritstatus.png".Replace("{{DEMERITS}}", $"{complianceStatus.ConfirmedDemerits}");
                        break;

                    case JobSeekerComplianceZone.Compliant:
                        image = $"Employment.Mobile.MIVELIA.Portable.Files.images.cs_greenzone.png";
                        break;

                    case JobSeekerComplianceZone.ServingPenalty:
                        // A missing banner counts as not dismissed and shows the serving-penalty
                        // image. Once the banner is dismissed, the penalty-zone image is shown
                        // instead.
                        if (complianceStatus.ComplianceBanner?.IsDismissed ?? false)
                        {
                            image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_penaltyzone.png";
                        }
                        else
                        {
                            image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_servingpenalty.png";
                        }

                        break;

                    case JobSeekerComplianceZone.ReapplyContactDHS:
                        image = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_contact_dhs.png";
                        break;
                }
            }

            return image;
        }

        /// <summary>
        /// Gets the compliance status for jobseeker
        /// </summary>
        /// <param name="complianceStatus">Compliance status.</param>
        /// <param name="participationHistory">Participation history.</param>
        /// <returns>The compliance status view model.</returns>
        public async Task<ComplianceStatusViewModel> GetComplianceStatusViewModel(ComplianceStatus complianceStatus = null, ParticipationHistoryViewModel participationHistory = null, DigitalJobSeekerInfo digitalJobSeekerInfo = null, Models.ReEngagement.ReEngagement reEngagement = null, bool hasJobPlanPending = false)
        {
            // Each argument left null is fetched here one after another, so callers that already
            // hold the data should pass it to avoid extra service calls.
            if (complianceStatus == null)
            {
                complianceStatus = await _jobSeekerService.GetComplianceStatusAsync();
            }

            if (digitalJobSeekerInfo == null)
            {
                digitalJobSeekerInfo = await _jobSeekerService.GetDigitalJobSeekerInfo(true);
            }

            if (reEngagement == null)
            {
                reEngagement = await _jobApplicationService.GetReEngagement(true);
            }

            // Requires a current re-engagement requirement with at least one entry in its series.
            // A null reEngagement or a null list at any level skips this block.
            if (reEngagement?.HasCurrentReengagementRequirement == true && reEngagement.ReEngagementRequirementSeries?.ReEngagementRequirements?.Any() == true)
            {
                // Sorting by ReEngagementDate in descending order picks the most recent
                // requirement. This is the same selection the dismissal methods below use.
                var reEngagementRequirement = reEngagement.ReEngagementRequirementSeries.ReEngagementRequirements.OrderByDescending(a => a.ReEngagementDate).FirstOrDefault();

                if(reEngagementRequirement != null)
                {
                    // The returned description is discarded; the call is only awaited so it
                    // completes before the view model is built.
                    await _adwService.GetAdwDescription("TCRT", reEngagementRequirement.ReEngagementTypeReasonCode, true);
                }
            }
           
            // If the compliance status is still null after the fetch, the method returns null, and
            // participation history is never fetched.
            if (complianceStatus != null)
            {
                var viewModel = new ComplianceStatusViewModel();

                //get the participation history if we didn't pass it
                if (participationHistory == null)
                {
                    // Calling GetParticipationHistory here also resets the paging state (events,
                    // HasMore and page) as a side effect.
                    participationHistory = await this.GetParticipationHistory();
                }

                //setup precompliance statuses
                if (complianceStatus.JobSeekerPreComplianceZone != JobSeekerPreComplianceZone.NA)
                {
                    // In this branch NonComplianceEvents and ComplianceDate are left unset, and
                    // the date is hidden.
                    viewModel.JobSeekerPreComplianceZone = complianceStatus.JobSeekerPreComplianceZone;
                    viewModel.HideDate = true;

                    // A pre-compliance zone without a case here gets only the zone and HideDate
                    // set, with no image or reminder.
                    switch (complianceStatus.JobSeekerPreComplianceZone)
                    {
                        case JobSeekerPreComplianceZone.Voluntary:
                            viewModel.ImageEmbeddedResource = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_voluntary.png";
                            viewModel.Reminder = "Keep an eye on your <strong>email</strong>, <strong>SMS</strong> and <strong>jobactive inbox</strong> so you know what to do next.";
                            break;

                        case JobSeekerPreComplianceZone.ThinkTime:
                            viewModel.ImageEmbeddedResource = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_thinktime.png";
                            viewModel.ZoneTitle = string.Empty;
                            viewModel.Reminder = "You need to agree to your Job Plan to get your income support payment.";
                            break;
                    }
                }
                else
                {
                    //handle the jobseeker compliance zones
                    viewModel.NonComplianceEvents = participationHistory?.NonComplianceEvents ?? new List<ParticipationHistoryItem>();
                    // The "d/M/yyyy" format prints day and month without leading zeros, and the
                    // "/" is replaced by the current culture's date separator.
                    viewModel.ComplianceDate = $"Your compliance as of {DateTimeHelper.CurrentDate.ToString("d/M/yyyy")}";
                    viewModel.JobSeekerComplianceZone = complianceStatus.JobSeekerComplianceZone;

                    switch (complianceStatus.JobSeekerComplianceZone)
                    {
                        case JobSeekerComplianceZone.PaymentSuspended:
                            viewModel.ImageEmbeddedResource = (complianceStatus.IsConfirmed) ? "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentsuspended.png" : "Employment.Mobile.MIVELIA.Portable.Files.images.cs_paymentonhold.png";
                            // The title follows IsConfirmed in the same way as the image:
                            // confirmed reads "on hold", unconfirmed reads "about to go on hold".
                            viewModel.ZoneTitle = (complianceStatus.IsConfirmed) ? "Your payment is on hold" : "Payment about to go on hold";

                            //determine how we word stuff based on digital status
                            if (digitalJobSeekerInfo?.DigitalType.IsDigitalType() == true && !digitalJobSeekerInfo.IsDigitalWithProvider)
                            {
                                // For a digital job seeker who is not with a provider, a pending
                                // job plan takes precedence over confirmation state, except for
                                // Type1. Type1 always falls through to the confirmed or
                                // unconfirmed messages.
                                if (digitalJobSeekerInfo.DigitalType != DigitalType.Type1 && hasJobPlanPending)
                                {
                                    viewModel.Reminder = @"You need to agree to your Job Plan. Call 1800 000 000 if you need help";
                                }
                                else if (!complianceStatus.IsConfirmed)
                                {
                                    viewModel.Reminder = $@"Check your <a href='{Constants.HtmlAppPageNavigationPreface}ToDoList'>tasks to do</a> or call 1800 000 000 if you need help";
                                }
                                else //is confirmed
                                {
                                    viewModel.Reminder = $@"Call us on 1800 000 000 to discuss what to do next.";
                                }
                            }
                            else //other providers
                            {
                                if (complianceStatus.IsConfirmed)
                                {
                                    // The phone number is appended only when it is not null or
                                    // empty. For example, "Contact your provider on 0000." versus
                                    // "Contact your provider."
                                    viewModel.Reminder = $"Contact your provider{(string.IsNullOrEmpty(complianceStatus.ProviderPhoneNumber) ? string.Empty : $" on {complianceStatus.ProviderPhoneNumber}")}.";
                                }
                                else //not confirmed
                                {
                                    // This check uses IsNullOrWhiteSpace, so a whitespace-only
                                    // number gives "call your provider". The confirmed branch
                                    // above uses IsNullOrEmpty and would print that whitespace.
                                    viewModel.Reminder = $@"Check your <a href='{Constants.HtmlAppPageNavigationPreface}ToDoList'>tasks to do</a> or call {(!string.IsNullOrWhiteSpace(complianceStatus.ProviderPhoneNumber) ? complianceStatus.ProviderPhoneNumber : "your provider")} if you need help.";
                                }
                            }
                            // Runs after every branch above, so whichever reminder was chosen goes
                            // through the phone-link conversion. This conversion only happens in
                            // the PaymentSuspended case.
                            viewModel.Reminder = Employment.Mobile.Base.Portable.Helpers.Utilities.ConvertHtmlToPhoneNumberLinks(viewModel.Reminder);
                            viewModel.HideDate = true;

                            break;

                        case JobSeekerComplianceZone.PenaltyZone:
                            viewModel.ImageEmbeddedResource = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_penaltyzone.png";
                            viewModel.ZoneTitle = "Penalty Zone";

                            // Strikes take precedence over demerits. When both are zero, Reminder
                            // stays unset. For example, 1 strike gives "1 Financial Penalty" and 3
                            // give "3 Financial Penalties".
                            var hasPenalties = complianceStatus.ConfirmedStrikes > 0;
                            if (hasPenalties)
                            {
                                viewModel.ReminderImportant = true;
                                viewModel.Reminder = $"{complianceStatus.ConfirmedStrikes} Financial Penalt{((complianceStatus.ConfirmedStrikes == 1) ? "y" : "ies")}";
                            }
                            else if (complianceStatus.ConfirmedDemerits > 0)
                            {
                                // This line is reached only with no strikes, and ReminderImportant
                                // stays false here. For example, 1 gives "1 Demerit" and 2 give "2
                                // Demerits".
                                viewModel.Reminder = $"{complianceStatus.ConfirmedDemerits} Demerit{((complianceStatus.ConfirmedDemerits == 1) ? string.Empty : "s")}";
                            }

                            break;

                        case JobSeekerComplianceZone.DemeritZone:
                            // Uses the same count-based resource name as GetComplianceBannerImage,
                            // so the banner and the view model show the same image.
                            viewModel.ImageEmbeddedResource = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_{{DEMERITS}}demeritstatus.png".Replace("{{DEMERITS}}", $"{complianceStatus.ConfirmedDemerits}");
                            viewModel.ZoneTitle = "Warning Zone";
                            // Set before the checks below, so the reminder is flagged important
                            // whether it shows strikes, demerits or nothing.
                            viewModel.ReminderImportant = true;

                            if (complianceStatus.ConfirmedStrikes > 0)
                            {
                                viewModel.ReminderImportant = true;
                                viewModel.Reminder = $"{complianceStatus.ConfirmedStrikes} Financial Penalt{((complianceStatus.ConfirmedStrikes == 1) ? "y" : "ies")}";
                            }
                            else if (complianceStatus.ConfirmedDemerits > 0)
                            {
                                viewModel.Reminder = $"{complianceStatus.ConfirmedDemerits} Demerit{((complianceStatus.ConfirmedDemerits == 1) ? string.Empty : "s")}";
                            }

                            break;

                        case JobSeekerComplianceZone.Compliant:
                            viewModel.ImageEmbeddedResource = $"Employment.Mobile.MIVELIA.Portable.Files.images.cs_greenzone.png";
                            viewModel.ZoneTitle = "Meeting all your requirements";
                            viewModel.Reminder = $@"Check your <a href='{Constants.HtmlAppPageNavigationPreface}ToDoList'>tasks to do</a>.";
                            break;

                        case JobSeekerComplianceZone.ServingPenalty:
                            viewModel.ImageEmbeddedResource = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_servingpenalty.png";
                            viewModel.ZoneTitle = "Serving Penalty Period";
                            // The end date uses the same "d/M/yyyy" formatting. A work refusal
                            // adds a second line, separated by Environment.NewLine, saying the job
                            // seeker restarts in the penalty zone.
                            viewModel.Reminder = $@"You can re-apply for your income support payment on {complianceStatus.ServingPenaltyEndDate.ToString("d/M/yyyy")}.{(complianceStatus.IsWorkRefusal ? $"{Environment.NewLine}You will restart in the penalty zone." : string.Empty)}";
                            break;

                        case JobSeekerComplianceZone.ReapplyContactDHS:
                            viewModel.ImageEmbeddedResource = "Employment.Mobile.MIVELIA.Portable.Files.images.cs_contact_dhs.png";
                            viewModel.ZoneTitle = "Re-apply for your payment";
                            viewModel.Reminder = "Call Services Australia on <strong><a href='tel:1300306325'>1300 306 325</a></strong> or apply online to get your income support payment.";
                            break;
                    }
                }

                return viewModel;
            }

            // Only reached when no compliance status could be obtained.
            return null;
        }

        /// <summary>
        /// Gets the participation details view model.
        /// </summary>
        /// <returns>The participation details view model.</returns>
        public NonComplianceViewModel GetParticipationDetailsViewModel(ParticipationHistoryItem nonComplianceEvent)
        {
            // A null event returns this empty view model rather than null.
            var vm = new NonComplianceViewModel();

            if (nonComplianceEvent != null)
            {
                // EventDate is nullable. A missing date becomes empty, so vm.EventDate carries no
                // "Date:" prefix.
                var eventDate = nonComplianceEvent.EventDate?.ToString("dd MMMM yyyy");
                if (eventDate == null)
                {
                    eventDate = string.Empty;
                }
                vm.EventDate = (string.IsNullOrEmpty(eventDate)) ? string.Empty : $"Date: {eventDate}";
                var detailsLabel = "Reason:";
                var details = string.Empty;
                
                var isDemeritExpired = false;

                switch (nonComplianceEvent.ParticipationEventType)
                {
                    case ParticipationHistoryEventType.Demerit:
                        // Status codes are compared ordinally and case-sensitively. Any other
                        // status leaves Title and image unset, but details are still filled below.
                        if (nonComplianceEvent.DemeritStatus.Equals("CONF", StringComparison.Ordinal))
                        {
                            vm.Title = "Demerit";
                            vm.ImageEmbeddedResource = $"Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_demerit.png";
                        }
                        else if (nonComplianceEvent.DemeritStatus.Equals("EXPI", StringComparison.Ordinal))
                        {
                            isDemeritExpired = true;
                            vm.Title = "Demerit (Expired)";
                            vm.ImageEmbeddedResource = $"Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_demerit_expired.png";
                        }
                        details = nonComplianceEvent.EventType;
                        break;

                    case ParticipationHistoryEventType.Penalty:
                        vm.Title = "Penalty";
                        vm.ImageEmbeddedResource = $"Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_penalty.png";
                        details = nonComplianceEvent.EventType;
                        vm.Addendum = nonComplianceEvent.PenaltyMessage;
                        // Addendum takes PenaltyMessage as it is, possibly null, while
                        // SummaryDetails falls back to an empty string.
                        vm.SummaryDetails = nonComplianceEvent.PenaltyMessage ?? string.Empty;
                        break;

                    case ParticipationHistoryEventType.CapabilityInterview:
                        vm.Title = "Capability Interview";
                        vm.ImageEmbeddedResource = $"Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_capability_interview.png";
                        detailsLabel = "Result:";
                        // The label switches to "Result:", so vm.Details reads, for example,
                        // "Result: X" instead of "Reason: X".
                        details = nonComplianceEvent.CapabilityInterviewResult;
                        vm.SummaryDetails = "View details to see result";
                        break;

                    case ParticipationHistoryEventType.CapabilityAssessment:
                        vm.Title = "Capability Assessment";
                        vm.ImageEmbeddedResource = $"Employment.Mobile.MIVELIA.Portable.Files.images.badge_compliance_capability_assessment.png";
                        detailsLabel = "Result:";
                        details = nonComplianceEvent.CapabilityAssessmentResult;
                        vm.SummaryDetails = "View details to see result";
                        break;
                }

                // Blank or whitespace details give an empty string, so no bare label is shown. For
                // example, a penalty with EventType "X" gives "Reason: X".
                vm.Details = (!string.IsNullOrWhiteSpace(details)) ? $"{detailsLabel} {details}" : string.Empty;

                // Expiry text applies only to demerits. For other event types EventExpiresDate
                // stays unset.
                if (nonComplianceEvent.ParticipationEventType == ParticipationHistoryEventType.Demerit)
                {
                    //expires date? only date if ICP / Sanction / Not OpenEnded
                    var showExpiresDate = false;

                    //if demerit is expired
                    if (!isDemeritExpired)
                    {
                        // An active demerit shows its expiry date only when it is not open-ended
                        // and the job seeker is not in ICP. Otherwise it shows the fixed
                        // penalty-zone text.
                        if (!nonComplianceEvent.OpenEndedExpiryFlag && !nonComplianceEvent.JobSeekerInICP)
                        {
                            showExpiresDate = true;
                        }
                        else
                        {
                            vm.EventExpiresDate = "No longer applicable in the Penalty Zone";
                        }
                    }
                    else
                    {
                        // An expired demerit shows a date unless it is open-ended. An expired
                        // open-ended demerit gets no expiry text at all.
                        if (!nonComplianceEvent.OpenEndedExpiryFlag)
                        {
                            showExpiresDate = true;
                        }
                    }

                    // Even when a date is wanted, nothing is written if DateTimeHelper reports the
                    // expiry date as empty.
                    if (showExpiresDate && !DateTimeHelper.IsNullOrEmpty(nonComplianceEvent.ExpiryDate))
                    {
                        // A result of -1 from the comparison selects "Expires:", and any other
                        // result selects "Expired:". The date is then printed as "dd MMMM yyyy".
                        var expiresDateTitle = (DateTimeHelper.CompareToTodaysDate(nonComplianceEvent.ExpiryDate) == -1) ? "Expires:" : "Expired:";
                        vm.EventExpiresDate = $"{expiresDateTitle} {nonComplianceEvent.ExpiryDate.ToString("dd MMMM yyyy")}";
                    }
                }
            }

            return vm;
        }

        /// <summary>
        /// Gets the compliance information.
        /// </summary>
        /// <returns>The compliance information.</returns>
        public async Task<string> GetComplianceInformation()
        {
            // The base file name. Suffixes are added only for digital job seekers who are not with
            // a provider.
            var requestedFile = "UnderstandingCompliance";

            //figure out what compliance info to show
            var digitalInfo = await _jobSeekerService.GetDigitalJobSeekerInfo(true);
            // IsDigitalType must be true and IsDigitalWithProvider false. Otherwise, including
            // when digitalInfo is null, the base file is used.
            if (digitalInfo?.DigitalType.IsDigitalType() == true
                    && !digitalInfo.IsDigitalWithProvider)
            {
                switch (digitalInfo.DigitalType)
                {
                    case DigitalType.Type1:
                        // Appends the enum name, giving "UnderstandingComplianceType1". Type2
                        // gives "UnderstandingComplianceDigitalPilot", and any other digital type
                        // keeps the base name.
                        requestedFile += $"{digitalInfo.DigitalType}";
                        break;

                    case DigitalType.Type2:
                        requestedFile += "DigitalPilot";
                        break;
                }
            }

            Log.Verbose($"ParticipationHistoryService.GetComplianceInformation: Compliance Info page is {requestedFile}");

            // The extension is added last, so the logged name above has no ".html".
            return $"{requestedFile}.html";
        }

        /// <summary>
        /// Gets the dismissal identifier for compliance status.
        /// </summary>
        /// <returns>The dismissal identifier for compliance status.</returns>
        /// <param name="complianceStatus">Compliance status.</param>
        /// <param name="reEngagement">Re engagement.</param>
        public string GetDismissalIdForComplianceStatus(ComplianceStatus complianceStatus, Models.ReEngagement.ReEngagement reEngagement)
        {
            // By default the id is the compliance zone's enum name. It is replaced by the latest
            // requirement's id when a current re-engagement exists, so a dismissal is tied to that
            // specific requirement.
            var dismissalId = $"{complianceStatus.JobSeekerComplianceZone}";

            if (reEngagement?.HasCurrentReengagementRequirement == true
                    && reEngagement.ReEngagementRequirementSeries?.ReEngagementRequirements?.Any() == true)
            {
                var reEngagementRequirement = reEngagement.ReEngagementRequirementSeries.ReEngagementRequirements
                                                          .OrderByDescending(a => a.ReEngagementDate)
                                                          .FirstOrDefault();

                if (reEngagementRequirement != null)
                {
                    // Uses the same latest-by-date selection as GetComplianceStatusViewModel, so
                    // the id matches the requirement whose description was loaded there.
                    dismissalId = $"{reEngagementRequirement.ReEngagementRequirementId}";
                }
            }

            return dismissalId;
        }

        /// <summary>
        /// Gets the dismissal duration for compliance status.
        /// </summary>
        /// <returns>The dismissal duration for compliance status.</returns>
        /// <param name="complianceStatus">Compliance status.</param>
        /// <param name="reEngagement">Re engagement.</param>
        public DateTime GetDismissalDurationForComplianceStatus(ComplianceStatus complianceStatus, Models.ReEngagement.ReEngagement reEngagement)
        {
            // The default expiry is one month after DateTimeHelper.CurrentDate, and the zone-based
            // id from the method above is used with it.
            DateTime dismissalDuration = DateTimeHelper.CurrentDate.AddMonths(1);

            if (reEngagement?.HasCurrentReengagementRequirement == true
                    && reEngagement.ReEngagementRequirementSeries?.ReEngagementRequirements?.Any() == true)
            {
                var reEngagementRequirement = reEngagement.ReEngagementRequirementSeries.ReEngagementRequirements
                                                          .OrderByDescending(a => a.ReEngagementDate)
                                                          .FirstOrDefault();

                if (reEngagementRequirement != null)
                {
                    // A current re-engagement requirement stretches the expiry to one year. The
                    // same condition also switches the dismissal id to that requirement's id.
                    dismissalDuration = DateTimeHelper.CurrentDate.AddYears(1);
                }
            }

            return dismissalDuration;
        }

        /// <summary>
        /// Gets the replacement text from PublishedContentBlocks.
        /// </summary>
        /// <returns>The replacement text from list.</returns>
        /// <param name="blocks">List of Blocks.</param>
        private string GetReplacementTextFromList(List<PublishedContentBlock> blocks)
        {
            // Joins each block's Content with Environment.NewLine between items, adding no leading
            // or trailing separator. An empty list gives an empty string, and blocks "A", "B", "C"
            // give "A", "B" and "C" on three lines.
            var replacementText = string.Empty;
            foreach (var d in blocks)
            {
                if (replacementText.Length > 0)
                {
                    replacementText += Environment.NewLine;
                }

                replacementText += d.Content;
            }

            return replacementText;
        }
    }
}
