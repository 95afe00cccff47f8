/*
 * Fills job HTML templates from a JobDetails by substituting named placeholders through
 * HtmlHelper.ReplaceTemplateWithValue. GenerateHtmlContent does it in one nested expression, while
 * GenerateInternshipHtmlContent does it step by step. The internship version adds broker wording,
 * a fixed how-to-apply sentence, and placeholders for the date added, host and broker. It also
 * turns the hours value into readable text, asking the resolved IAdwService for a description when
 * the value is not purely digits.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public static class JobDetailsExtension
    {
        /// <summary>
        /// Being an expression-bodied property, this resolves the service from ServiceFactory on
        /// every access rather than caching it.
        /// </summary>
        private static IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();

        /// <summary>
        /// Used to generate both the web view for <see cref="SeekJobView"/> and <see cref="JobSeekerNotebook"/>.
        /// </summary>
        /// <param name="jobDetails"></param>
        /// <param name="htmlTemplate"></param>
        /// <returns>Returns the HTML content of the webview</returns>
        public static string GenerateHtmlContent(this JobDetails jobDetails, string htmlTemplate)
        {
            // The nesting is evaluated innermost first, so "employerlogo" is replaced first and
            // "EmployerUrl" last. When adding a placeholder, wrap one more call and append its key
            // and value at the matching position in the list below.
            return HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                  HtmlHelper.ReplaceTemplateWithValue(
                      htmlTemplate,
                      "employerlogo", (string.IsNullOrEmpty(jobDetails.LocalAssetForLogo) ? "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png" : jobDetails.LocalAssetForLogo), false),
                      "JobTitle", jobDetails.Title, false),
                      "JobLocation", jobDetails.Location, false),
                      "JobWorkType", jobDetails.JobType, false),
                      "NewJobIcon", (jobDetails.NewJob ? "visible" : string.Empty), false),
                      "JobAge", "Posted " + jobDetails.JobAge.ToString(), false),
                      "JobDescription", jobDetails.Description, false),
                      "ExternalNote", (jobDetails.IsExternal ? "visible" : string.Empty), false),
                      "JobSalary", jobDetails.Salary, false),
                      "JobNumPos", jobDetails.NumPos.ToString(), false),
                      "JobHours", jobDetails.HoursDesc, false),
                      "JobID", jobDetails.JobID.ToString(), false),
                      "JobSource", jobDetails.Source, false),
                      "JobDateExpires", jobDetails.ExpiredDesc, false),
                      "JobDateModified", jobDetails.LastModified.ToString("dd MMMM yyyy"), false),
                      "JobHowToApply", jobDetails.HTADescription, false),
                      "AnzscoCode", jobDetails.OccupationCode, false),
                      "EmployerUrl", HtmlHelper.FormatWebsiteToUrl(jobDetails.EmployerWebUrl), false);
        }

        /// <summary>
        /// Used to generate the web view for <see cref="SeekInternshipView"/>
        /// </summary>
        /// <param name="jobDetails"></param>
        /// <param name="htmlTemplate"></param>
        /// <returns>Returns the HTML content of the web view</returns>
        public static async Task<string> GenerateInternshipHtmlContent(this JobDetails jobDetails, string htmlTemplate)
        {
            var adw = ServiceFactory.Resolve<IAdwService>();

            var htmlContent = htmlTemplate;

            // Only use the internal employer logo if the vacancy is not brokered through another agency
            htmlContent = !string.IsNullOrEmpty(jobDetails.LocalAssetForLogo) && !jobDetails.IsBrokeredVacancy
                ? HtmlHelper.ReplaceTemplateWithValue(htmlContent, "employerlogo", jobDetails.LocalAssetForLogo, false)
                : HtmlHelper.ReplaceTemplateWithValue(htmlContent, "employerlogo", "Employment.Mobile.MIVELIA.Portable.Files.images.logo_dummy.png", false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobTitle", jobDetails.Title, false);

            // Location and StateCode are joined with ", ", so a null StateCode leaves a trailing
            // comma and space.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobLocation", jobDetails.Location + ", " + jobDetails.StateCode, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobWorkType", jobDetails.JobType, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "NewJobIcon", (jobDetails.NewJob ? "visible" : string.Empty), false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobAge", "Posted " + jobDetails.JobAge.ToString(), false);

            var jobDescription = jobDetails.Description;

            // Additional description for brokered internship vacancies
            if (jobDetails.IsBrokeredVacancy)
            {
                // The broker sentence is appended after a newline inside bold tags, so it shows in
                // bold only if the template renders JobDescription as HTML.
                jobDescription += $"\n<b>This internship is arranged by {jobDetails.BrokerName} as a broker on behalf of {jobDetails.HostName}.</b>";
            }

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDescription", jobDescription, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "ExternalNote", (jobDetails.IsExternal ? "visible" : string.Empty), false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobSalary", jobDetails.Salary, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobNumPos", jobDetails.NumPos.ToString(), false);

            // A value made only of digits, such as "38", becomes "38 hours per fortnight".
            // Anything else, including null, an empty string or "38.5", is looked up with the
            // service under "DPH", and that result is substituted.
            var hours = jobDetails.HoursDesc != null && new System.Text.RegularExpressions.Regex("^[0-9]+$").IsMatch(jobDetails.HoursDesc)
                    ? jobDetails.HoursDesc + " hours per fortnight"
                    : await _adwService.GetAdwDescription("DPH", jobDetails.HoursDesc, true);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobHours", hours, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobSource", jobDetails.Source, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateExpires", jobDetails.ExpiredDesc, false);

            // JobDateAdded is filled only in the internship version; the other template method
            // never substitutes it.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateAdded", jobDetails.DateAdded.ToString("dd MMMM yyyy"), false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobDateModified", jobDetails.LastModified.ToString("dd MMMM yyyy"), false);

            // Host and Broker are substituted even for non-brokered vacancies, with whatever the
            // names hold.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Host", jobDetails.HostName, false);
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "Broker", jobDetails.BrokerName, false);

            // Instead of the job's HTADescription, the apply text is built from JobID, and JobID
            // itself is not substituted under its own placeholder here.
            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "JobHowToApply", $"To apply, contact your provider quoting reference {jobDetails.JobID.ToString()}", false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "AnzscoCode", jobDetails.OccupationCode, false);

            htmlContent = HtmlHelper.ReplaceTemplateWithValue(htmlContent, "EmployerUrl", HtmlHelper.FormatWebsiteToUrl(jobDetails.EmployerWebUrl), false);
            return htmlContent;
        }
    }
}
