/*
 * Backs a screen for adding, editing or viewing one job interview. Init loads the interview method
 * codes and the declaration HTML, then enables saving. Assigning JobInterview copies its fields
 * into bindable properties, clears acceptance and picks the matching method from InterviewMethods,
 * so Init needs to finish first for that match to resolve. Saving requires acceptance and builds a
 * new JobInterview from the edited fields plus the identity and concurrency fields of the loaded
 * one. It validates that object and sends it to the points service. A positive returned id flags
 * the dashboard cache, broadcasts jobs-changed and closes through CloseView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASInterviewVM : BaseViewModel
    {
        #region properties
        IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();
        IBlueWordService _blueWordService => ServiceFactory.Resolve<IBlueWordService>();
        /// <summary>
        /// Set to true only at the end of Init; the save command's canExecute reads it.
        /// </summary>
        public bool SaveCommandEnabled;
        private JobInterview _jobInterview;
        private bool _isInsert;
        private bool _isEditable;
        private string _createdByUser;
        private string _nLRZeroPointExplanation;
        private ObservableCollection<AdwCode> _interviewMethods;
        private AdwCode _selectedInterviewMethod;
        private DateTime _interviewDate;
        private DateTime _minimumInterviewDate;
        private DateTime _maximumInterviewDate;
        private string _employerName;
        private string _contactName;
        private string _contactPhone;
        private string _contactEmail;
        private string _jobTitle;
        private string _location;
        private string _notes;
        private string _declarationText;
        private bool _acceptedDeclaration;
        private bool _assignedToReEngagement;
        #endregion

        #region commands

        /// <summary>
        /// Only runnable once SaveCommandEnabled is true.
        /// </summary>
        public ICommand TouchSaveInterviewCommand => new Command(async () => await SaveInterview(), () => SaveCommandEnabled);
        /// <summary>
        /// Closes without saving; CloseView also clears the loaded interview.
        /// </summary>
        public ICommand TouchCancelInterviewCommand => new Command(CloseView);
        public ICommand AcceptedDeclarationDisclaimerLabelTouchCommand => new Command(() => { AcceptedDeclaration = !AcceptedDeclaration; });

        #endregion

        #region ui properties
        public string DatePickerFormat => "dd MMM yyyy";
        /// <summary>
        /// E.g. IsEditable true and IsInsert false gives "Edit an interview"; IsEditable false
        /// gives "View an interview" whatever IsInsert is.
        /// </summary>
        public string Title => $"{(IsEditable ? $"{(IsInsert ? "Add" : "Edit")} an interview" : "View an interview")}";
        public string EmailAddressRegex => @"^\w+[\w-\.]*\@\w+((-\w+)|(\w*))\.[a-z]{2,3}$";

        public JobInterview JobInterview
        {
            get => _jobInterview; set
            {
                // Copying happens only when a different reference is assigned; assigning null
                // resets every text field to empty and the date to the current date.
                if (SetProperty(ref _jobInterview, value))
                {
                    InterviewDate = _jobInterview?.InterviewDate ?? DateTimeHelper.CurrentDate;
                    Notes = _jobInterview?.Notes ?? string.Empty;
                    Location = _jobInterview?.Location ?? string.Empty;
                    JobTitle = _jobInterview?.JobTitle ?? string.Empty;
                    ContactEmail = _jobInterview?.ContactEmail ?? string.Empty;
                    ContactPhone = _jobInterview?.ContactPhone ?? string.Empty;
                    ContactName = _jobInterview?.ContactName ?? string.Empty;
                    EmployerName = _jobInterview?.EmployerName ?? string.Empty;
                    // Acceptance is cleared on every new record, so each save needs a fresh
                    // acceptance.
                    AcceptedDeclaration = false;
                    // A null interview makes the lifted comparison false, so the flag is false.
                    AssignedToReEngagement = _jobInterview?.ReengagementRequirementId > 0;
                    // Matching uses the exact code string; no match, or InterviewMethods still
                    // null, leaves no selection, which ValidateInterview then reports.
                    SelectedInterviewMethod = InterviewMethods?.FirstOrDefault(a => a.Code.Equals(_jobInterview?.InterviewMethod ?? string.Empty));
                    // Replaces the constructor's range start with one month before the loaded
                    // date, e.g. 15 Mar gives 15 Feb.
                    MinimumInterviewDate = InterviewDate.AddMonths(-1); //default;
                }
            }
        }

        /// <summary>
        /// Title depends on this flag, so it is re-notified on change.
        /// </summary>
        public bool IsInsert { get => _isInsert; set { if (SetProperty(ref _isInsert, value)) { OnPropertyChanged(nameof(Title)); } } }
        /// <summary>
        /// Title depends on this flag too.
        /// </summary>
        public bool IsEditable { get => _isEditable; set { if (SetProperty(ref _isEditable, value)) { OnPropertyChanged(nameof(Title)); } } }
        public string CreatedByUser { get => _createdByUser; set => SetProperty(ref _createdByUser, value); }
        public string NLRZeroPointExplanation { get => _nLRZeroPointExplanation; set => SetProperty(ref _nLRZeroPointExplanation, value); }
        public ObservableCollection<AdwCode> InterviewMethods { get => _interviewMethods; set => SetProperty(ref _interviewMethods, value); }
        public AdwCode SelectedInterviewMethod { get => _selectedInterviewMethod; set => SetProperty(ref _selectedInterviewMethod, value); }
        public DateTime InterviewDate { get => _interviewDate; set => SetProperty(ref _interviewDate, value); }
        public DateTime MinimumInterviewDate { get => _minimumInterviewDate; set => SetProperty(ref _minimumInterviewDate, value); }
        public DateTime MaximumInterviewDate { get => _maximumInterviewDate; set => SetProperty(ref _maximumInterviewDate, value); }
        public string EmployerName { get => _employerName; set => SetProperty(ref _employerName, value); }
        public string ContactName { get => _contactName; set => SetProperty(ref _contactName, value); }
        public string ContactPhone { get => _contactPhone; set => SetProperty(ref _contactPhone, value); }
        public string ContactEmail { get => _contactEmail; set => SetProperty(ref _contactEmail, value); }
        public string JobTitle { get => _jobTitle; set => SetProperty(ref _jobTitle, value); }
        public string Location { get => _location; set => SetProperty(ref _location, value); }
        public string Notes { get => _notes; set => SetProperty(ref _notes, value); }
        public string DeclarationText { get => _declarationText; set => SetProperty(ref _declarationText, value); }
        public bool AcceptedDeclaration { get => _acceptedDeclaration; set => SetProperty(ref _acceptedDeclaration, value); }
        public bool AssignedToReEngagement { get => _assignedToReEngagement; set => SetProperty(ref _assignedToReEngagement, value); }

        #endregion

        #region Constructors
        public PBASInterviewVM()
        {
            // Default picker range runs from one month ago to today and applies until an interview
            // is assigned.
            MinimumInterviewDate = DateTimeHelper.CurrentDate.AddMonths(-1);
            MaximumInterviewDate = DateTimeHelper.CurrentDate;

            // Sample values are used only inside the designer.
            if (DesignMode.IsDesignModeEnabled)
            {
                InterviewDate = Utilities.RandomDateTime();
                Notes = Utilities.GenerateSentences(1, " ");
                Location = Utilities.RandomWords(3, 7);
                JobTitle = Utilities.RandomWords(2, 5);
                ContactEmail = Utilities.GenerateEmail();
                ContactPhone = Utilities.GeneratePhone();
                ContactName = Utilities.RandomWords(1, 3);
                CreatedByUser = Utilities.RandomBool() ? $"Added by {Utilities.GenerateWords(1)}" : string.Empty;
                EmployerName = $"{Utilities.RandomWords(1, 3)} Pty Ltd";
                AcceptedDeclaration = Utilities.RandomBool();
                IsEditable = Utilities.RandomBool();
                IsInsert = IsEditable && Utilities.RandomBool();
                DeclarationText = Utilities.GenerateSentences(1, " ");
                AssignedToReEngagement = Utilities.RandomBool();
                List<AdwCode> LocalInterviewMethods = new List<AdwCode>();
                for (int i = 0; i < Constants.Random.Next(5) + 2; i++)
                {
                    // Designer sample methods get only a description; no Code is assigned.
                    LocalInterviewMethods.Add(new AdwCode
                    {
                        Description = Utilities.RandomWords(3, 10)
                    });
                }

                InterviewMethods = new ObservableCollection<AdwCode>(LocalInterviewMethods);
            }
        }
        #endregion
        
        #region public Methods
        public override async Task Init()
        {
            // Replaces the whole collection, so a later JobInterview assignment can resolve its
            // method against these codes.
            IEnumerable<AdwCode> adwInterviewMethodCodes = await _adwService.GetAdwCodes("JIM");
            InterviewMethods = new ObservableCollection<AdwCode>(adwInterviewMethodCodes);

            // Looks up the declaration under the list and key names shown, passing the inline HTML
            // declaration as the third argument.
            DeclarationText = await _cmsService.GetValueFromPublishedListWithOverride("PbasTemplates", "JobInterviewDeclaration",
                $@"
I declare that:
<ul>
    <li>The information I have recorded is true and correct.</li>
    <li>I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.</li>
    <li>I will advise Services Australia if I am successful in gaining employment and declare my income as required.</li>
</ul>
");
            // Enabled only after both awaited loads have returned.
            SaveCommandEnabled = true;
        }

        /// <summary>
        /// Saves interview to ADW Server
        /// </summary>
        async Task SaveInterview()
        {
            // Checked first, so no validation or service call happens without acceptance.
            if (!AcceptedDeclaration)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please indicate that you accept the declaration", true);
                return;
            }

            Serilog.Log.Verbose("PBASInterviewVM.SaveInterview");
            // A fresh object is built, so a failed save leaves the loaded JobInterview untouched.
            var jobInterview = new JobInterview
            {
                InterviewMethod = SelectedInterviewMethod?.Code ?? string.Empty,
                InterviewDate = InterviewDate,
                Notes = Notes,
                Location = Location,
                JobTitle = JobTitle,
                ContactEmail = ContactEmail,
                ContactPhone = ContactPhone,
                ContactName = ContactName,
                EmployerName = EmployerName
            };

            // For a new interview these identity fields keep their defaults; for an edit they
            // carry the id, status and concurrency value so the service can update the existing
            // record.
            if (JobInterview != null)
            {
                jobInterview.JobInterviewId = JobInterview.JobInterviewId;
                jobInterview.StatusCode = JobInterview.StatusCode;
                jobInterview.ReengagementRequirementId = JobInterview.ReengagementRequirementId;
                jobInterview.OptimisticConcurrencyCheckValue = JobInterview.OptimisticConcurrencyCheckValue;
                jobInterview.JobSeekerId = JobInterview.JobSeekerId;
                jobInterview.UpdatedOn = JobInterview.UpdatedOn;
                jobInterview.CreatedOn = JobInterview.CreatedOn;
            }

            var errorMessage = await ValidateInterview(jobInterview);

            // Only an empty message lets the save proceed.
            if (string.IsNullOrEmpty(errorMessage))
            {
                _messageService.ShowProgress("Saving");

                var createdJobInterview =
                    await _pointsService.CreateOrUpdateJobInterview(jobInterview);
                _messageService.HideProgress();

                // A null result or a non-positive id is treated as not saved; the view stays open
                // and no dialog is shown for it.
                if (createdJobInterview?.JobInterviewId > 0)
                {
                    //update the cache
                    _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobActivity;

                    //mark the main to update
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
                    CloseView();
                }
            }
            // Validation errors are shown here after the save branch is skipped.
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                _messageService.DisplayAlertMessageDialog("Error", errorMessage, true);
            }
        }

        async Task<string> ValidateInterview(JobInterview jobInterview)
        {
            // Errors are joined with Environment.NewLine, e.g. no method and no email or phone
            // give two lines in one dialog.
            var errorMessage = string.Empty;

            if (string.IsNullOrEmpty(jobInterview.InterviewMethod))
            {
                errorMessage = "Please select a interview method";
            }

            // Either an email or a phone is enough; only both empty is an error.
            if (string.IsNullOrEmpty(jobInterview.ContactEmail) && string.IsNullOrEmpty(jobInterview.ContactPhone))
            {
                errorMessage = $"{(string.IsNullOrEmpty(errorMessage) ? string.Empty : $"{errorMessage}{Environment.NewLine}")}Please enter either Email or Phone details";
            }

            if (!string.IsNullOrEmpty(Notes))
            {
                // A non-empty return means a blue word was found, and the service's ErrorMessage
                // is appended as the next line.
                if (!string.IsNullOrEmpty(await _blueWordService.CheckBlueWords(Notes)))
                {
                    errorMessage = $"{(string.IsNullOrEmpty(errorMessage) ? string.Empty : $"{errorMessage}{Environment.NewLine}")}{_blueWordService.ErrorMessage}";
                }
            }
            return errorMessage;
        }

        #endregion

        #region Private Methods
        void CloseView()
        {
            // Setting null runs the JobInterview setter, which resets the bound fields before the
            // close message is sent.
            if (JobInterview != null)
                JobInterview = null;
            MessagingCenter.Send("GenericStringSource", "JobSearchEffort.ClosePBASJobInterviewDisplay");
        }

        #endregion
    }
}
