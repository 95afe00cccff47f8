/*
 * Presents one internship agreement as a list item. ModelUpdated copies the agreement's fields
 * into bindable display strings and button flags whenever the model changes, and two commands act
 * on it. The view command downloads the agreement PDF under a progress dialog and opens it on the
 * PDF page. When the jobseeker still has to sign, the item subscribes to that page's button
 * message, so tapping Approve opens an approval popup for this agreement. OnAppearing and
 * OnDisappearing add and remove that subscription, and ViewInternship calls them itself to reset
 * it before each viewing.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Internships;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Internships
{
    public class InternshipItemVM : BaseViewModel<InternshipAgreement>
    {
        /// <summary>
        /// Resolved from the service factory on every access rather than held in a field.
        /// </summary>
        private IInternshipService _internshipService => ServiceFactory.Resolve<IInternshipService>();

        private FileService _fileService => ServiceFactory.Resolve<FileService>();

        /// <summary>
        /// Each read of the property builds a new Command around ViewInternship.
        /// </summary>
        public ICommand OnViewTapped => new Command(async () => await ViewInternship());

        public ICommand OnEvaluationTapped => new Command(EvaluateInternship);

        private string _employerName;

        public string EmployerName
        {
            get => _employerName;
            set => SetProperty(ref _employerName, value);
        }

        private string _agreementStatus;

        public string AgreementStatus
        {
            get => _agreementStatus;
            set => SetProperty(ref _agreementStatus, value);
        }

        private string _employerSignatoryStatus;

        public string EmployerSignatoryStatus
        {
            get => _employerSignatoryStatus;
            set => SetProperty(ref _employerSignatoryStatus, value);
        }

        private string _jobseekerSignatoryStatus;

        public string JobseekerSignatoryStatus
        {
            get => _jobseekerSignatoryStatus;
            set => SetProperty(ref _jobseekerSignatoryStatus, value);
        }

        private string _startDate;

        public string StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        private string _endDate;

        public string EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }

        private string _viewButtonText;

        public string ViewButtonText
        {
            get => _viewButtonText;
            set => SetProperty(ref _viewButtonText, value);
        }

        private bool showEvaluationButton;

        public bool ShowEvaluationButton
        {
            get => showEvaluationButton;
            set => SetProperty(ref showEvaluationButton, value);
        }

        private bool _enableEvaluationButton;

        public bool EnableEvaluationButton
        {
            get => _enableEvaluationButton;
            set => SetProperty(ref _enableEvaluationButton, value);
        }

        public InternshipItemVM()
        {
            // Only the designer previewer gets random sample values. At run time every property
            // stays at its default until ModelUpdated fills it.
            if (DesignMode.IsDesignModeEnabled)
            {
                EmployerName = Utilities.GenerateWords(Constants.Random.Next(1,3));
                AgreementStatus = Utilities.GenerateWords(1);
                EmployerSignatoryStatus = Utilities.RandomBool() ? "To Sign" : "Signed";
                JobseekerSignatoryStatus = Utilities.RandomBool() ? "To Sign" : "Signed";
                // Start and end are drawn independently, so the sample end date can fall before
                // the sample start date.
                StartDate = Utilities.RandomDateTime(DateTime.Today, DateTime.Today.AddMonths(3)).ToString("dd MMM yyyy");
                EndDate = Utilities.RandomDateTime(DateTime.Today, DateTime.Today.AddMonths(3)).ToString("dd MMM yyyy");
                ShowEvaluationButton = Utilities.RandomBool();
                EnableEvaluationButton = Utilities.RandomBool();
                ViewButtonText = Utilities.RandomBool() ? "View" : "View and Approve";
            }
        }

        public override async Task OnAppearing()
        {
            // Called when this item's agreement opens with its Approve button: the PDF page's
            // Approve button (not another PDF's, such as a job plan's) opens the approval popup
            // for this item's agreement.
            MessagingCenter.Subscribe<PdfVM>(this, "PdfPage.ButtonTapped", async (sender) =>
            {
                if (sender.ButtonText != "Approve") return;
                var view = new InternshipApproval();
                // The popup receives the referral ID as a string, and Model is read when the
                // message arrives, not when subscribing.
                view.VM.InternshipAgreementID = $"{Model.AgreementReferralId}";
                await PopupNavigation.Instance.PushAsync(view, true);
            });
        }

        public override async Task OnDisappearing()
        {
            // Unsubscribing keeps an item whose agreement is no longer shown from reacting to a
            // later PDF button tap.
            MessagingCenter.Unsubscribe<PdfVM>(this, "PdfPage.ButtonTapped");
        }

        protected override async Task ModelUpdated()
        {
            EmployerName = Model.EmployerName;
            AgreementStatus = Model.AgreementStatusCode;
            // Any code other than exactly "TOSIGN", including null, shows as "Signed".
            EmployerSignatoryStatus = Model.EmpSignatoryStatusCode == "TOSIGN" ? "To Sign" : "Signed";
            JobseekerSignatoryStatus = Model.JskSignatoryStatusCode == "TOSIGN" ? "To Sign" : "Signed";
            StartDate = Model.StartDate.ToString("dd MMM yyyy");
            EndDate = Model.EndDate.ToString("dd MMM yyyy");
            // The feedback button appears only after the end date has passed and the status is
            // "Ended". This compares against the description set in MyInternshipsVM, not a raw
            // code.
            ShowEvaluationButton = Model.SystemDateTime >= Model.EndDate.Date && Model.AgreementStatusCode == "Ended";
            // Matching is exact and case-sensitive, so a lower-case "foe" would leave the button
            // disabled.
            var allowedEndReasons = new List<string>() { "FOE", "NOE", "EWH", "CWE", "CEJ", "CEE" };
            // Feedback is enabled only for the listed end reasons and only when none has been
            // given yet. A null reason disables it.
            EnableEvaluationButton = allowedEndReasons.Contains(Model.EndReasonCode) && !Model.HasEvaluationFeedback;
            // This uses the same exact "TOSIGN" test as JobseekerSignatoryStatus, so the button
            // label and the status text agree.
            ViewButtonText = Model.JskSignatoryStatusCode == "TOSIGN" ? "View and Approve" : "View";
        }

        private async Task ViewInternship() 
        {
            DownloadFile file = null;
            // The download runs inside the progress dialog, so file is read only after it
            // completes. It stays null if nothing came back.
            await _messageService.ExecuteTaskWithProgressDialogAsync("Loading", "Retrieving file ...", async () =>
            {
                // Every agreement is requested under the same fixed file name, and only the
                // referral ID differs.
                file = await _internshipService.GetInternshipAgreementPDF("InternshipAgreement.pdf", Model.AgreementReferralId.ToString());
            });

            if (file != null)
            {
                // Unlike ModelUpdated, this check ignores case and treats null as not needing
                // approval.
                bool showApprove = Model.JskSignatoryStatusCode?.Equals("TOSIGN", StringComparison.InvariantCultureIgnoreCase) ?? false;
                // Dropping any existing subscription first means repeated viewings never stack
                // handlers, which would otherwise open several approval popups for one tap. The
                // handler is attached again only when the Approve button will be shown.
                await OnDisappearing();
                if (showApprove)
                    await OnAppearing();

                // The PDF page receives its settings as JSON in Data, and the stored file name is
                // turned into a full path through the file service.
                _navigateToScreen.StartView(new LinkItem("View Internship Agreement", "PdfPage")
                {
                    Data = JsonConvert.SerializeObject(new PdfModel()
                    {
                        Title = "Internship Agreement",
                        PDFFile = _fileService.GetFullFilePath(file.FullFileName),
                        ButtonText = "Approve",
                        ShowButton = showApprove
                    })
                });
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "We could not retrieve the document at this time. Please try again later");
            }
        }

        private void EvaluateInternship()
        {
            // The whole agreement, not only its ID, is serialized for the feedback screen.
            _navigateToScreen.StartView(new LinkItem("Internship feedback", "InternshipFeedback")
            {
                Data = JsonConvert.SerializeObject(Model)
            });
        }
    }
}
