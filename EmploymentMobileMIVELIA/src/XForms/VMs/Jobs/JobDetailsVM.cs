/*
 * Backs the job and internship details screen. When the model is set, ModelUpdated either alerts
 * that the vacancy is closed and navigates back, or loads an HTML template from file storage,
 * fills its placeholders from the vacancy and publishes the result as HtmlWebViewSource for a web
 * view. WebViewNavigating handles links tapped in that page: "view" scheme links open in-app
 * screens and other non-file URLs open on the device. The apply and map commands start new screens
 * and pass data as JSON in LinkItem.Data. Those commands, and the helpers used while rendering,
 * read Model.VacancyModel without a null check, so they depend on a populated model.
 */
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Jobs;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Jobs
{
    /// <summary>
    /// The Model is a VacancyResult, which carries either an open VacancyModel plus DaysOld or a
    /// ClosedVacancy; ModelUpdated picks the path from ClosedVacancy.
    /// </summary>
    public class JobDetailsVM : BaseViewModel<VacancyResult>
    {
        private bool _hasCoordinates;
        private bool _canApplyOnline;
        private bool _canEmailDirectly;

        /// <summary>
        /// A new Command is built each time the property is read, so binding reads return distinct
        /// instances that all run OpenMap.
        /// </summary>
        public ICommand OpenJobOnMap_Touch => new Command(OpenMap);

        public ICommand ApplyOnline_Touch => new Command(ApplyOnline);

        /// <summary>
        /// Runs the same ApplyOnline method as ApplyOnline_Touch.
        /// </summary>
        public ICommand EmailContact_Touch => new Command(ApplyOnline);

        /// <summary>
        /// The "ShareJobDetails" app setting is used as a format string and its {0} receives the
        /// vacancy id, or 0 when Model or VacancyModel is null.
        /// </summary>
        public string ShareJobText => "I found this job on Australian JobSearch and I thought you might be interested - " + string.Format(_appSettingsService.Get("ShareJobDetails"), Model?.VacancyModel?.VacancyId ?? 0);

        public string BaseUrl { get; set; }

        public bool HasCoordinates { get => _hasCoordinates; set => SetProperty(ref _hasCoordinates, value); }

        public bool CanApplyOnline { get => _canApplyOnline; set => SetProperty(ref _canApplyOnline, value); }

        public bool CanEmailDirectly { get => _canEmailDirectly; set => SetProperty(ref _canEmailDirectly, value); }

        private HtmlWebViewSource _htmlWebViewSource;

        public HtmlWebViewSource HtmlWebViewSource { get => _htmlWebViewSource; set => SetProperty(ref _htmlWebViewSource, value); }

        /// <summary>
        /// Each service is resolved from ServiceFactory on every access rather than held in a
        /// field.
        /// </summary>
        private IVacancyService _vacancyService => ServiceFactory.Resolve<IVacancyService>();
        private IFileStorageService _fileStorageService => ServiceFactory.Resolve<IFileStorageService>();
        private IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();

        /// <summary>
        /// Sets state only inside the designer, using random flags and generated sample HTML so the
        /// page previews; at runtime every property stays at its default until ModelUpdated runs.
        /// </summary>
        public JobDetailsVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                HasCoordinates = Utilities.RandomBool(0.5);
                CanApplyOnline = Utilities.RandomBool(0.5);
                // BaseUrl is still null at this point because the constructor has not set it.
                HtmlWebViewSource = new HtmlWebViewSource
                {
                    Html = HtmlHelper.InjectDeviceViewPort(Utilities.GenerateHtml(1, true)),
                    BaseUrl = BaseUrl
                };
            }
        }

        protected override async Task ModelUpdated()
        {
            if (Model == null)
                return;

            // A non-empty closed-vacancy title selects the closed path; otherwise VacancyModel is
            // used without a null check, so an open result must carry one.
            if (string.IsNullOrEmpty(Model.ClosedVacancy?.VacancyTitle))
            {
                Title = (Model.VacancyModel.IsInternship ? "Internship" : "Job") + " details";

                // Internships and ordinary jobs use separate templates with partly different
                // placeholders, matched by the two Generate methods below.
                string htmlTemplate = await _fileStorageService.LoadFileContentAsync(Model.VacancyModel.IsInternship ? "InternshipDetailsTemplate.html" : "JobDetailsTemplate2.html");
                // Both coordinate strings must be present; OpenMap relies on this flag before it
                // parses them as numbers.
                HasCoordinates = !string.IsNullOrEmpty(Model.VacancyModel.VacancyLongitude) && !string.IsNullOrEmpty(Model.VacancyModel.VacancyLatitude);
                // Apply Online and direct email are exclusive, since each depends on a different
                // single HowToApplyCode value.
                CanApplyOnline = Model.VacancyModel.HowToApplyCode == "APTR";
                CanEmailDirectly = Model.VacancyModel.HowToApplyCode == "EMAI";

                // If the description or the template is empty, the title and flags are still
                // updated but HtmlWebViewSource keeps whatever it held before.
                if (!string.IsNullOrEmpty(Model.VacancyModel.VacancyDescription) && !string.IsNullOrEmpty(htmlTemplate))
                {
                    var htmlContent = Model.VacancyModel.IsInternship ?
                        await GenerateInternshipHtmlContent(Model.VacancyModel, Model.DaysOld, htmlTemplate) :
                        await GenerateHtmlContent(Model.VacancyModel, Model.DaysOld, htmlTemplate);

                    // Placeholders are filled first, then known URL replacements run on the whole
                    // page, then the device viewport is injected into the final HTML.
                    HtmlWebViewSource = new HtmlWebViewSource
                    {
                        Html = HtmlHelper.InjectDeviceViewPort(HtmlHelper.PerformKnownUrlReplacements(htmlContent)),
                        BaseUrl = BaseUrl
                    };
                }
            }
            else
            {
                Title = "Closed vacancy";
                // The alert is awaited so the user dismisses it before GoBack runs; an empty
                // server message falls back to the fixed closed-job text.
                await _messageService.DisplayAlertMessageDialogForResult(Model.ClosedVacancy.VacancyTitle,
                    string.IsNullOrEmpty(Model.ClosedVacancy.Message) ? "This job is no longer available, it has been filled or closed." : Model.ClosedVacancy.Message,
                    string.Empty,
                    "OK");
                _navigateToScreen.GoBack();
            }
        }

        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url))
            {
                var uri = new Uri(e.Url);
                if (uri.Scheme.Equals("view", StringComparison.CurrentCultureIgnoreCase))
                {
                    e.Cancel = true;
                    Log.Verbose("WebPageVM.WebViewNavigating: Opening view:" + e.Url);
                    var linkItem = new LinkItem
                    {
                        Name = MenuService.GetLinkName(uri.AbsoluteUri),
                        Data = string.IsNullOrEmpty(uri.Query) ? null : uri.Query.Substring(1)
                    };
                    _navigateToScreen.StartView(linkItem);
                }
                else if (!e.Url.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase))
                {
                    e.Cancel = true;
                    Utilities.OpenUrlOnDevice(e.Url, "JobDetails", "External_JobDetails_link");
                }
            }
        }

        private void ApplyOnline()
        {
            // Records the vacancy id before navigating, and the whole VacancyResult is serialized
            // as JSON for the apply screen.
            _trackService.TrackEvent("Jobdetails_apply_online", new Dictionary<string, string> { { "vacancy", $"{Model.VacancyModel.VacancyId}" } });
            _navigateToScreen.StartView(new LinkItem($"Apply For Job {Model.VacancyModel.VacancyId}", "ApplyForJob") { Data = Newtonsoft.Json.JsonConvert.SerializeObject(Model) });
        }

        private void OpenMap()
        {
            // Without both coordinates the command does nothing.
            if (HasCoordinates)
            {
                _trackService.TrackEvent("view_on_map", new Dictionary<string, string> { { "purpose", "job_details" } });

                // The invariant culture makes a latitude string such as "-33.86" parse with a dot
                // decimal separator whatever the device locale.
                var selectedLocation = new Portable.Models.Forms.Location(
                    Model.VacancyModel.FullAddress,
                    Model.VacancyModel.EmployerName,
                    Convert.ToDouble(Model.VacancyModel.VacancyLatitude, CultureInfo.InvariantCulture),
                    Convert.ToDouble(Model.VacancyModel.VacancyLongitude, CultureInfo.InvariantCulture));

                _navigateToScreen.StartView(new LinkItem("Job location", "XamarinMapPage")
                {
                    Data = Newtonsoft.Json.JsonConvert.SerializeObject(new MapPage
                    {
                        SelectedLocation = selectedLocation
                    })
                });
            }
        }

        /// <summary>
        /// Each ReplaceTemplateWithValue call works on the previous result, so the page is built in
        /// one chain of replacements. Free-text fields such as the title and location are
        /// HTML-encoded, while VacancyDescription is inserted as-is and therefore renders as
        /// markup. Work type, salary and source are stored as codes and replaced by the
        /// descriptions that GetAdwDescription returns.
        /// </summary>
        private async Task<string> GenerateHtmlContent(VacancyModel vacancyModel, int daysOld, string htmlTemplate)
        {
            var htmlContent = htmlTemplate;

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "employerlogo", _vacancyService.ImageForVacancy(vacancyModel), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobTitle", WebUtility.HtmlEncode(vacancyModel.VacancyTitle), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobLocation", WebUtility.HtmlEncode(vacancyModel.FullAddress), false);

            var workTypeDesc = await _adwService.GetAdwDescription("TFP", vacancyModel.WorkType);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobWorkType", workTypeDesc, false);

            // Template flags are passed as the literal "visible" or an empty string.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "NewJobIcon", vacancyModel.IsNewJob ? "visible" : string.Empty, false);
            // With ViewCount 3 this produces "Posted " plus the day text, then ".<br/>3 people
            // have viewed this job."; with no views nothing follows the full stop.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobAge", "Posted " + DateTimeHelper.PrettyPrintDayLong(daysOld, true) + "." + ViewCount(), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDescription", vacancyModel.VacancyDescription, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ExternalNote", vacancyModel.IsExternalJob ? "visible" : string.Empty, false);

            var salaryDesc = await _adwService.GetAdwDescription("SAL", vacancyModel.Salary);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobSalary", salaryDesc, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobNumPos", $"{vacancyModel.PositionsAvailable}", false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobHours", vacancyModel.JobHoursDescription, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobID", $"{vacancyModel.VacancyId}", false);

            var sourceDesc = await _adwService.GetAdwDescription("SOU", vacancyModel.Source);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobSource", sourceDesc, false);
            // An empty expiry date leaves the field blank. Expiry uses a short month name, while
            // the modified date below uses the full month name.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateExpires", DateTimeHelper.IsNullOrEmpty(vacancyModel.ExpiryDate) ? string.Empty : vacancyModel.ExpiryDate.ToString("dd MMM yyyy"), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateModified", vacancyModel.ModifiedDate.ToString("dd MMMM yyyy"), false);
            // The how-to-apply text is already HTML with tel and mailto links, so it is inserted
            // without further encoding.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobHowToApply", GetApplicationInstructions(), false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "AnzscoCode", vacancyModel.AnszcoCode, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "EmployerUrl", HtmlHelper.FormatWebsiteToUrl(vacancyModel.WebsiteUrl), false);
            return htmlContent;
        }

        /// <summary>
        /// Fills the internship template. Location comes from suburb and state, and work type,
        /// salary and source go in as stored without lookups. Application instructions are a fixed
        /// line quoting the vacancy id, host and broker names and the creation date are added, and
        /// no view count is shown.
        /// </summary>
        private async Task<string> GenerateInternshipHtmlContent(VacancyModel vacancyModel, int daysOld, string htmlTemplate)
        {
            var htmlContent = htmlTemplate;

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "employerlogo", _vacancyService.ImageForVacancy(vacancyModel), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobTitle", WebUtility.HtmlEncode(vacancyModel.VacancyTitle), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobLocation", WebUtility.HtmlEncode(vacancyModel.VacancySuburb + ", " + vacancyModel.VacancyState), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobWorkType", vacancyModel.WorkType, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "NewJobIcon", vacancyModel.IsNewJob ? "visible" : string.Empty, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobAge", "Posted " + DateTimeHelper.PrettyPrintDayLong(daysOld, true), false);

            var description = vacancyModel.VacancyDescription;
            // A broker note in bold is appended only when a broker employer id is set; the names
            // are encoded but the description itself is not.
            if(vacancyModel.BrokerEmployerId != null)
            {
                description = description + "\n<b>This internship is arranged by " + WebUtility.HtmlEncode(vacancyModel.BrokerName) + " as a broker on behalf of " +  WebUtility.HtmlEncode(vacancyModel.HostName) + ".</b>" ;
            }

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDescription", description, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ExternalNote", vacancyModel.IsExternalJob ? "visible" : string.Empty, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobSalary", vacancyModel.Salary, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobNumPos", $"{vacancyModel.PositionsAvailable}", false);

            
            // A purely numeric value such as "38" is shown as "38 hours per fortnight"; anything
            // else, including null, is looked up under the "DPH" code.
            var hoursToShow = vacancyModel.JobHoursDescription != null && Regex.IsMatch(vacancyModel.JobHoursDescription, "^[0-9]+$") ? vacancyModel.JobHoursDescription + " hours per fortnight" : await _adwService.GetAdwDescription("DPH", vacancyModel.JobHoursDescription);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobHours", hoursToShow, false);
            
            

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobSource", vacancyModel.Source, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateExpires", vacancyModel.ExpiryDescription, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateAdded", vacancyModel.CreationDate.ToString("dd MMM yyyy"), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateModified", vacancyModel.ModifiedDate.ToString("dd MMM yyyy"), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Host", WebUtility.HtmlEncode(vacancyModel.HostName), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Broker", WebUtility.HtmlEncode(vacancyModel.BrokerName), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobHowToApply", $"To apply, contact your provider quoting reference {vacancyModel.VacancyId}", false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "AnzscoCode", vacancyModel.AnszcoCode, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "EmployerUrl", HtmlHelper.FormatWebsiteToUrl(vacancyModel.WebsiteUrl), false);
            return htmlContent;
        }

        /// <summary>
        /// ContactName "X" with EmployerName "Y" gives "X at Y". Matching names give just the
        /// contact name, and an empty contact name falls back to the employer name, which may
        /// itself be empty.
        /// </summary>
        private string FormattedContactDetails()
        {
            if (!string.IsNullOrEmpty(Model.VacancyModel.ContactName)
                && !string.IsNullOrEmpty(Model.VacancyModel.EmployerName)
                && Model.VacancyModel.ContactName != Model.VacancyModel.EmployerName)
            {
                return Model.VacancyModel.ContactName + " at " + Model.VacancyModel.EmployerName;
            }
            return string.IsNullOrEmpty(Model.VacancyModel.ContactName) ? Model.VacancyModel.EmployerName : Model.VacancyModel.ContactName;
        }

        /// <summary>
        /// Builds the how-to-apply HTML from HowToApplyCode. Every vacancy value is HTML-encoded
        /// before insertion, and the phone number is wrapped in a tel link. A code with no case
        /// returns an empty string. Only CRIT, FORM and WAPP set hasEmail, and their messages end
        /// in connecting text that the mailto link appended after the switch completes.
        /// </summary>
        private string GetApplicationInstructions()
        {
            var message = string.Empty;
            var hasEmail = false;
            var contactDetails = WebUtility.HtmlEncode(FormattedContactDetails());
            var encodedPhoneNumber = WebUtility.HtmlEncode(Model.VacancyModel.AgentPhoneContactNumber);
            var agentPhoneContactNumber = "<a href='tel:" + encodedPhoneNumber + "'>" + encodedPhoneNumber + "</a>";
            var contactAddressLine1 = WebUtility.HtmlEncode(Model.VacancyModel.ContactAddressLine1);
            var contactAddressSuburb = WebUtility.HtmlEncode(Model.VacancyModel.ContactAddressSuburb);
            switch (Model.VacancyModel.HowToApplyCode)
            {
                case "ATR":
                case "RBR":
                    message = $"Please phone {contactDetails} on {agentPhoneContactNumber}.";
                    break;

                case "CRIT":
                    message = $"Please obtain a copy of the selection criteria from {contactDetails} by phoning {agentPhoneContactNumber}";

                    // With an email the sentence reads "... by phoning <tel link>, or emailing
                    // <mailto link>."; without one it ends at the phone link with a full stop.
                    hasEmail = !string.IsNullOrEmpty(Model.VacancyModel.AgentEmailAddr);

                    message += hasEmail ? ", or emailing " : ".";

                    break;

                case "SPCL":
                    message = $"Please phone {contactDetails} by phoning {agentPhoneContactNumber}.";
                    break;

                case "FAX":
                    message = $"Please fax your application and resume to {contactDetails} on {WebUtility.HtmlEncode(Model.VacancyModel.AgentFaxNum)}.";
                    break;

                case "FORM":
                    message = $"Please obtain the employer’s application form by contacting {contactDetails} by phoning {agentPhoneContactNumber}";

                    hasEmail = !string.IsNullOrEmpty(Model.VacancyModel.AgentEmailAddr);

                    message += hasEmail ? ", or emailing " : ".";

                    break;

                case "PSD":
                    message = $"Please see the description.";
                    break;

                case "SSD":
                    message = $"Please present to {contactDetails} at {contactAddressLine1} {contactAddressSuburb} in person immediately.";
                    break;

                case "WAPP":
                    message = $"Please submit a written application to {contactDetails}";

                    hasEmail = !string.IsNullOrEmpty(Model.VacancyModel.AgentEmailAddr);

                    message += !string.IsNullOrEmpty(Model.VacancyModel.ContactAddressLine1) &&
                        !string.IsNullOrEmpty(Model.VacancyModel.ContactAddressSuburb) ?
                        $" at {contactAddressLine1} {contactAddressSuburb}" + (hasEmail ? " or" : string.Empty) : string.Empty;

                    message += hasEmail ? " at " : ".";

                    break;

                // These are the two codes that enable the in-app apply button, so the text points
                // the user to it.
                case "APTR":
                case "EMAI":
                    message = "Please select Apply Online, fill in the requested details and select Send Application to apply for this job.";
                    break;
            }

            if (hasEmail)
            {
                var agentEmailAddr = WebUtility.HtmlEncode(Model.VacancyModel.AgentEmailAddr);
                message += $" <a href='mailto:{agentEmailAddr}'>{agentEmailAddr}</a>.";
            }

            return message;
        }

        /// <summary>
        /// Joins the labels whose flags are true with ", ". Indigenous and anticipated flags give
        /// "Indigenous Identified Position, Anticipated Vacancy", and no flags give an empty
        /// string.
        /// </summary>
        private string Options()
        {
            var options = new Dictionary<string, bool>
                {
                    {"Indigenous Identified Position", Model.VacancyModel.IsIndigenousJob },
                    {"Apprenticeship", Model.VacancyModel.VacancyType == "J" },
                    {"Traineeship", Model.VacancyModel.VacancyType == "M" },
                    {"Anticipated Vacancy", Model.VacancyModel.AnticipatedVacancyFlag }
                };

            return string.Join(", ", options.Where(x => x.Value).Select(x => x.Key));
        }

        private string ViewCount()
        {
            var message = string.Empty;
            // The null-conditional chain makes the comparison false when Model, VacancyModel or
            // the count is null, so the message stays empty.
            if (Model?.VacancyModel?.ViewCount > 0)
            {
                // A count of 1 gives "1 person has viewed this job."; larger counts use "people
                // have".
                message = $"<br/>{Model.VacancyModel.ViewCount} {(Model.VacancyModel.ViewCount == 1 ? "person has" : "people have")} viewed this job.";
            }

            return message;
        }
    }
}
