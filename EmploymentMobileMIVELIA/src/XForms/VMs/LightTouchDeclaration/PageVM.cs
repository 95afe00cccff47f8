/*
 * Shows a re-engagement declaration and submits the user's acceptance. Init fetches the
 * declaration, exposes its plain text and a web view source built from its detail HTML, and marks
 * the page loaded. If nothing comes back, Init shows an error and returns to the dashboard. Submit
 * sends the fetched declaration back only when Agreed is set, and turns on Success when the
 * service reports true; the view can then show SuccessText. Returning to the dashboard first tells
 * the job seeker service which dashboard cache to refresh.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.LightTouchDeclaration
{
    public class PageVM : BaseViewModel
    {
        private IPointsService _pointsService { get { return ServiceFactory.Resolve<IPointsService>(); } }
        private IJobSeekerService _jobseekerService { get { return ServiceFactory.Resolve<IJobSeekerService>(); } }

        /// <summary>
        /// Set by Init and handed back unchanged by Submit, so it is null until Init has fetched
        /// it.
        /// </summary>
        ReEngagementDeclaration reEngagementDeclaration;

        /// <summary>
        /// Both command properties build a new Command on every read.
        /// </summary>
        public ICommand SubmitCommand => new Command(async () => await Submit());
        public ICommand OkCommand => new Command(ReturnToDashboard);

        private HtmlWebViewSource _declarationDetail;
        public HtmlWebViewSource DeclarationDetail
        {
            get => _declarationDetail;
            set
            {
                SetProperty(ref _declarationDetail, value);
            }
        }

        private string _declarationText;
        public string DeclarationText
        {
            get => _declarationText;
            set
            {
                SetProperty(ref _declarationText, value);
            }
        }

        private bool _agreed;
        public bool Agreed
        {
            get => _agreed;
            set
            {
                SetProperty(ref _agreed, value);
            }
        }

        private bool _success;
        public bool Success
        {
            get => _success;
            set
            {
                SetProperty(ref _success, value);
            }
        }

        public string SuccessText
        {
            // The message is fixed and contains anchor tags, so it needs a view that renders HTML
            // rather than plain text.
            get => "We've asked Services Australia to restore your payment. " +
                "It could take up to 30 minutes to update in Centrelink's system. " +
                "Please wait for the update to go through before reporting on the CentreLink app." +
                "\r\n\r\nCall <a href='tel:1800555010'>1800 555 010</a>, or use our <a href='https://jobs-portal.example/contact-us'>contact form</a> if you have any questions.";
        }

        public PageVM()
        {
            // Random content is filled in only for the designer, and the page is marked loaded so
            // the designer shows it.
            if (DesignMode.IsDesignModeEnabled)
            {
                DeclarationDetail = new HtmlWebViewSource { Html = Utilities.GenerateHtml(3, true) };
                DeclarationText = Utilities.RandomWords(10, 50);
                Agreed = Utilities.RandomBool();
                Success = Utilities.RandomBool();

                PageLoaded = true;
            }
        }

        public override async Task Init()
        {
            // Resetting PageLoaded and Success first means a repeated Init does not show the
            // content or success state of an earlier run while the fetch is in progress.
            PageLoaded = false;
            Success = false;

            reEngagementDeclaration = await _pointsService.GetReEngagementDeclaration();
            if (reEngagementDeclaration != null)
            {
                DeclarationText = reEngagementDeclaration.DeclarationText ?? string.Empty;

                // The transforms run from the innermost call outwards: phone numbers become links,
                // known URLs are replaced, and then a viewport is injected. Null detail text is
                // treated as an empty string, so each step receives a non-null value.
                DeclarationDetail = new HtmlWebViewSource
                {
                    Html = HtmlHelper
                        .InjectDeviceViewPort(
                        HtmlHelper.PerformKnownUrlReplacements(
                        Utilities.ConvertHtmlToPhoneNumberLinks(reEngagementDeclaration.DeclarationDetailText ?? string.Empty)))
                };

                PageLoaded = true;
            }
            else
            {
                // Without a declaration there is nothing to show or submit, so the user is sent
                // back to the dashboard after the alert.
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobs-portal.example.", false);
                ReturnToDashboard();
            }
        }

        private async Task Submit()
        {
            // Nothing is sent unless the user has ticked agreement; otherwise the user gets a
            // prompt instead.
            if (Agreed)
            {
                // The progress indicator is hidden after both the success and the failure branch,
                // so it covers exactly the service call.
                _messageService.ShowProgress("Loading");
                if (await _pointsService.CreateReEngagementDeclaration(reEngagementDeclaration))
                {
                    // Only a true result from the service sets Success; a false result leaves it
                    // unchanged and shows an alert.
                    Success = true;
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobs-portal.example.", false);
                }
                _messageService.HideProgress();
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please indicate that you accept the declaration", false);
            }
        }

        private void ReturnToDashboard()
        {
            // The cache flag is set before navigating, so the dashboard that starts knows which
            // cached data to update.
            _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.ArrangedPointsGenerationDataCache;
            _navigateToScreen.StartView(new LinkItem("Dashboard", "JobSeekerDashboard"));
        }
    }
}
