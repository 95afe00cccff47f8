/*
 * Backs a form for adding, editing or viewing one job application made outside the app, turning an
 * ExternalApplication record into bindable fields and back again. Assigning ExternalApplication
 * copies its values into the properties and recomputes the editable state. EvaluateEditableState
 * sets IsEditable, whose setter always runs EvaluateAvailableContactMethod to adjust the contact
 * method list and selection. Init must run before saving, since it loads the contact methods and
 * turns on the save command. Saving builds a new record from the current fields, validates it,
 * inserts or updates it through the job application service, then broadcasts a change message and
 * closes the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class ExternalJobVM : BaseViewModel
    {
        /// <summary>
        /// Read by the save command's can-execute test; stays false until Init has loaded the
        /// contact methods.
        /// </summary>
        private bool SaveCommandEnabled;
        private ExternalApplication _externalApplication;

        private bool _isPBAS;
        private bool _isInsert;
        private bool _isEditable;
        /// <summary>
        /// Backing field for IsCurrentPeriod; writing it directly skips the editable-state
        /// re-evaluation that the property setter runs.
        /// </summary>
        public bool _isCurrentPeriod;
        /// <summary>
        /// Starts true, so PointRequirementActive does not lock a loaded record's editing until a
        /// caller sets it false.
        /// </summary>
        private bool _pointRequirementActive = true;
        private bool _isEmailBatch;
        private string _unSatisfactoryReason;
        private bool? _isAdvertised;
        private string _jobId;
        private bool _isDuplicateApplication;
        private bool _employerContacted;
        private string _workTypeDescription;
        private string _advertisedBy;

        /// <summary>
        /// Contact methods offered for selection; after Init it holds the related codes plus any
        /// fixed online method the loaded record uses.
        /// </summary>
        private ObservableCollection<AdwCode> _contactMethods;
        private AdwCode _selectedContactMethod;
        private DateTime _appliedOn;
        private DateTime _minimumAppliedOnDate;
        private DateTime _maximumAppliedOnDate;
        private string _employerName;
        private string _contactName;
        private string _contactPhone;
        private string _contactEmail;
        private string _jobTitle;
        private string _location;
        private string _createdByUser;
        private string _nLRZeroPointExplanation;
        private bool _canSelectContactMethod;

        /// <summary>
        /// Fixed contact method instances for the codes "APTR" and "EMAI". CanSaveForm and
        /// CanAssignToReEngagement compare SelectedContactMethod against these instances with ==,
        /// and EvaluateAvailableContactMethod adds, selects and removes these same objects in
        /// ContactMethods.
        /// </summary>
        private readonly AdwCode _applyOnline = new AdwCode { Code = "APTR", Description = "Online via jobactive" };
        private readonly AdwCode _emailContactDirectly = new AdwCode { Code = "EMAI", Description = "Online via jobactive" };
        private bool _hasReEngagement;
        private bool _assignedToReEngagement;
        private string _notes;
        /// <summary>
        /// Starts true, so email or phone is required on save until IsEmailBatch turns it off.
        /// </summary>
        public bool _hasContactDetailsRequirement = true;

        /// <summary>
        /// Section: Service injection properties.
        /// Information: Service injections for the utilization of services to be used in the view model. All services must be ordered accordingly.
        /// </summary>
        #region Service injection properties

        /// <summary>
        /// A job seeker service.
        /// </summary>
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();

        /// <summary>
        /// A job application service.
        /// </summary>
        private IJobApplicationService _jobApplicationService => ServiceFactory.Resolve<IJobApplicationService>();

        /// <summary>
        /// A blue word service.
        /// </summary>
        private IBlueWordService _blueWordService => ServiceFactory.Resolve<IBlueWordService>();

        /// <summary>
        /// A job seeker document service.
        /// </summary>
        private IJobSeekerDocumentService _jobSeekerDocumentService => ServiceFactory.Resolve<IJobSeekerDocumentService>();

        /// <summary>
        /// A document viewer.
        /// </summary>
        private IDocumentViewer _documentViewer => ServiceFactory.Resolve<IDocumentViewer>();

        /// <summary>
        /// A location controller.
        /// </summary>
        private LocationController _locationController => new LocationController();

        #endregion

        /// <summary>
        /// Section: Command properties.
        /// Information: Properties that act as commands.
        /// </summary>
        #region Command properties

        /// <summary>
        /// Save external job command.
        /// </summary>
        public ICommand TouchSaveExternalJobCommand => new Command(async () => await SaveExternalJob(), () => (SaveCommandEnabled));

        /// <summary>
        /// Cancel external job command.
        /// </summary>
        public ICommand TouchCancelExternalJobCommand => new Command(CloseView);

        /// <summary>
        /// Toggle Is advertised yes/no command.
        /// </summary>
        public ICommand TouchIsAdvertisedLabelCommand => new Command(() => { IsAdvertised = !(IsAdvertised ?? false); }, () => (IsEditable && IsPBAS));

        /// <summary>
        /// Assign to re-engagement command.
        /// </summary>
        public ICommand TouchAssignToReEngagementCommand => new Command(() => { AssignedToReEngagement = !AssignedToReEngagement; }, () => (IsEditable));

        /// <summary>
        /// Open the JSØ's resume command.
        /// </summary>
        public ICommand TouchOpenResumeCommand => new Command(async () => await DownloadDocument(JobSeekerDocumentType.Resume));

        /// <summary>
        /// Open the JSØ's cover letter command.
        /// </summary>
        public ICommand TouchOpenCoverletterCommand => new Command(async () => await DownloadDocument(JobSeekerDocumentType.CoverLetter));

        #endregion

        /// <summary>
        /// Section: Property bindings.
        /// Information: Properties that bind to the UI component's property e.g. the Text of a label.
        /// </summary>
        #region Property bindings

        /// <summary>
        /// The XForms.DatePicker date format
        /// /// </summary>
        public string DatePickerFormat => "dd MMM yyyy";

        /// <summary>
        /// Gets the title which derives from editability and insert state.
        /// </summary>
        /// <value>The title.</value>
        public string Title => $"{(!IsEditable ? "View a job application" + (IsEmailBatch ? " - email confirmation" : string.Empty) : (IsInsert ? "Add" : "Edit") + " a job application")}";

        public string EmailAddressRegex => @"^\w+[\w-\.]*\@\w+((-\w+)|(\w*))\.[a-z]{2,3}$";

        /// <summary>
        /// Gets a value indicating whether this instance has declaration requirement.
        /// This is true when PBAS and editable (same state as when edit declaration button is visible). Otherwise false.
        /// </summary>
        /// <value><c>true</c> if this instance has declaration requirement; otherwise, <c>false</c>.</value>
        public bool HasDeclarationRequirement => IsPBAS && IsEditable && !IsEmailBatch;

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort.ExternalJobVM"/> can assign to re-engagement.
        /// True when has RE, not in PBAS, not assigned to RE and either editable or the contact method is online via jobactive or email
        /// </summary>
        public bool CanAssignToReEngagement => !IsPBAS && HasReEngagement && !AssignedToReEngagement && (IsEditable || (SelectedContactMethod == _applyOnline || SelectedContactMethod == _emailContactDirectly));

        /// <summary>
        /// True when the form is editable, or, for a read-only record, when the job seeker has
        /// re-engagement, the record is not yet assigned to it and the selected method is one of
        /// the two fixed online methods. For example, not editable, HasReEngagement true, not
        /// assigned and method APTR gives true.
        /// </summary>
        public bool CanSaveForm => IsEditable || (!AssignedToReEngagement && HasReEngagement && (SelectedContactMethod == _applyOnline || SelectedContactMethod == _emailContactDirectly));

        /// <summary>
        /// A null record, a missing id or an id of zero all count as no resume; the same rule holds
        /// for CoverLetterId. These computed flags are refreshed by explicit notices in the
        /// ExternalApplication setter.
        /// </summary>
        public bool HasResume => (ExternalApplication?.ResumeId ?? 0) > 0;

        public bool HasCoverLetter => (ExternalApplication?.CoverLetterId ?? 0) > 0;

        public bool HasDocuments => HasResume || HasCoverLetter;

        /// <summary>
        /// The loaded record; null means a new entry, which SaveExternalJob uses to choose insert
        /// over update.
        /// </summary>
        public ExternalApplication ExternalApplication
        {
            get { return _externalApplication; }

            set
            {
                // Every field, the date window and the editable state are re-derived when a
                // different ExternalApplication instance is assigned; setting the same instance
                // again does nothing. A null value, even a second one, resets every field to empty
                // defaults with today's date.
                if (SetProperty(ref _externalApplication, value) || value == null)
                {
                    // The applied-on window runs from one month before the recorded date up to
                    // today, or up to the recorded date when that is later. For example, recorded
                    // 15 March with today 20 March gives 15 February to 20 March; with no record
                    // both ends are based on today.
                    DateTime appliedOnDate = _externalApplication?.ApplicationSentDate ?? DateTimeHelper.CurrentDate;
                    MaximumAppliedOnDate = appliedOnDate < DateTimeHelper.CurrentDate ? DateTimeHelper.CurrentDate : appliedOnDate;
                    MinimumAppliedOnDate = appliedOnDate.AddMonths(-1).Date;
                    AppliedOn = appliedOnDate;
                    Notes = _externalApplication?.Notes ?? string.Empty;
                    Location = _externalApplication?.JobLocation ?? string.Empty;
                    JobTitle = _externalApplication?.JobTitle ?? string.Empty;
                    ContactEmail = _externalApplication?.AgentEmail ?? string.Empty;
                    ContactPhone = _externalApplication?.AgentPhone ?? string.Empty;
                    ContactName = _externalApplication?.ContactName ?? string.Empty;
                    EmployerName = _externalApplication?.AgentName ?? string.Empty;
                    CreatedByUser = string.IsNullOrEmpty(_externalApplication?.CreatedByUser) ? string.Empty : $"Added by {_externalApplication.CreatedByUser}";
                    NLRZeroPointExplanation = _externalApplication?.NLRExplanation ?? string.Empty;
                    AssignedToReEngagement = _externalApplication?.IsSavedToReEngagement ?? false;
                    IsAdvertised = _externalApplication?.IsAdvertised;
                    // JobId holds HTML markup rather than the number: an anchor whose text is the
                    // id and whose target is the job's details page on the host in
                    // AppMetaData.Current.JobActiveUrl. A null record or an id of zero or less
                    // gives an empty string.
                    JobId = _externalApplication?.JobId > 0 ? string.Format("<a href='https://{0}/job/view/details/{1}'>{1}</a>", AppMetaData.Current.JobActiveUrl, _externalApplication.JobId) : string.Empty;
                    // Matches the stored code against ContactMethods with a case-sensitive
                    // comparison; if the list is not loaded yet or holds no such code, the
                    // selection becomes null. For "APTR" or "EMAI", which may be absent from the
                    // list at this point, EvaluateAvailableContactMethod sets the selection later
                    // through the EvaluateEditableState call below.
                    SelectedContactMethod = ContactMethods?.FirstOrDefault(a => a.Code.Equals(_externalApplication?.ApplicationMethod ?? string.Empty));
                    IsDuplicateApplication = _externalApplication?.IsDuplicateApplication ?? false;
                    UnSatisfactoryReason = string.IsNullOrEmpty(_externalApplication?.UnSatisfactoryReason) ? string.Empty : $"Job application deemed unsatisfactory: {_externalApplication.UnSatisfactoryReason}";
                    EmployerContacted = _externalApplication?.EmployerContacted ?? false;
                    WorkTypeDescription = _externalApplication?.WorkType ?? string.Empty;
                    AdvertisedBy = _externalApplication?.AdvertisedBy ?? string.Empty;
                    // A record whose AdvertisedByCode equals "AWEB", ignoring case, is treated as
                    // an email batch entry; the IsEmailBatch setter then drops the contact details
                    // requirement and changes the title.
                    IsEmailBatch = _externalApplication?.AdvertisedByCode?.Equals("AWEB", StringComparison.InvariantCultureIgnoreCase) ?? false;
                    // HasResume, HasCoverLetter and HasDocuments are computed from the record, so
                    // their change notices must be raised by hand here.
                    OnPropertyChanged(nameof(HasResume));
                    OnPropertyChanged(nameof(HasCoverLetter));
                    OnPropertyChanged(nameof(HasDocuments));
                    // Runs last so the lock rules see the new record and the CreatedByUser text
                    // set above.
                    EvaluateEditableState();
                }
            }
        }

        public bool IsPBAS
        {
            get { return _isPBAS; }
            set
            {
                // HasDeclarationRequirement and CanAssignToReEngagement are computed from IsPBAS,
                // so bound views only refresh them through these explicit notices.
                if (SetProperty(ref _isPBAS, value))
                {
                    OnPropertyChanged(nameof(HasDeclarationRequirement));
                    OnPropertyChanged(nameof(CanAssignToReEngagement));
                }
            }
        }

        public bool IsInsert
        {
            get { return _isInsert; }
            set
            {
                // A change re-evaluates editability and updates the title, which reads IsInsert
                // when the form is editable.
                if (SetProperty(ref _isInsert, value))
                {
                    EvaluateEditableState();
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            // Within this class only EvaluateEditableState and the design-mode constructor assign
            // this.
            private set
            {
                if (SetProperty(ref _isEditable, value))
                {
                    OnPropertyChanged(nameof(Title));
                    OnPropertyChanged(nameof(HasDeclarationRequirement));
                }

                // Runs on every assignment, even when the value is unchanged, so each
                // editable-state evaluation also refreshes the contact method list,
                // CanSelectContactMethod, CanSaveForm and CanAssignToReEngagement.
                EvaluateAvailableContactMethod();
            }
        }

        public bool IsCurrentPeriod
        {
            get { return _isCurrentPeriod; }
            set
            {
                // Leaving the current period locks editing for loaded records and new entries
                // alike, since EvaluateEditableState ends with IsEditable = IsCurrentPeriod.
                if (SetProperty(ref _isCurrentPeriod, value))
                {
                    EvaluateEditableState();
                }
            }
        }

        public bool PointRequirementActive
        {
            get { return _pointRequirementActive; }
            set
            {
                // Only affects loaded records; a new entry's editability depends on
                // IsCurrentPeriod alone.
                if (SetProperty(ref _pointRequirementActive, value))
                {
                    EvaluateEditableState();
                }
            }
        }

        public bool IsEmailBatch
        {
            get { return _isEmailBatch; }
            set
            {
                if (SetProperty(ref _isEmailBatch, value))
                {
                    // Email batch entries need neither email nor phone on save; a normal entry
                    // needs at least one of them.
                    HasContactDetailsRequirement = !IsEmailBatch;
                    EvaluateEditableState();
                    OnPropertyChanged(nameof(HasDeclarationRequirement));
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Controls whether the contact details (email and phone number) are mandatory.
        /// Nominally disabled (false) when the job is sourced from Email batch
        /// </summary>
        public bool HasContactDetailsRequirement
        {
            get { return _hasContactDetailsRequirement; }
            set { SetProperty(ref _hasContactDetailsRequirement, value); }
        }

        /// <summary>
        /// Holds display text already prefixed by the ExternalApplication setter, or empty when the
        /// record has no reason.
        /// </summary>
        public string UnSatisfactoryReason
        {
            get { return _unSatisfactoryReason; }
            set { SetProperty(ref _unSatisfactoryReason, value); }
        }

        public bool? IsAdvertised
        {
            get { return _isAdvertised; }
            set { SetProperty(ref _isAdvertised, value); }
        }

        public string JobId
        {
            get { return _jobId; }
            set { SetProperty(ref _jobId, value); }
        }

        public bool IsDuplicateApplication
        {
            get { return _isDuplicateApplication; }
            set { SetProperty(ref _isDuplicateApplication, value); }
        }

        public bool EmployerContacted
        {
            get { return _employerContacted; }
            set { SetProperty(ref _employerContacted, value); }
        }

        public string WorkTypeDescription
        {
            get { return _workTypeDescription; }
            set { SetProperty(ref _workTypeDescription, value); }
        }

        public string AdvertisedBy
        {
            get { return _advertisedBy; }
            set { SetProperty(ref _advertisedBy, value); }
        }

        /// <summary>
        /// Assigning a new list prunes or restores the two fixed online methods to match the loaded
        /// record and refreshes the selection state.
        /// </summary>
        public ObservableCollection<AdwCode> ContactMethods
        {
            get { return _contactMethods; }
            set
            {
                if (SetProperty(ref _contactMethods, value))
                {
                    EvaluateAvailableContactMethod();
                }
            }
        }

        public AdwCode SelectedContactMethod
        {
            get { return _selectedContactMethod; }
            set
            {
                // CanAssignToReEngagement reads the selection, so its notice must be raised
                // whenever the selection changes.
                if (SetProperty(ref _selectedContactMethod, value))
                {
                    OnPropertyChanged(nameof(HasContactDetailsRequirement));
                    OnPropertyChanged(nameof(CanAssignToReEngagement));
                }
            }
        }

        /// <summary>
        /// The setter does not clamp the date; MinimumAppliedOnDate and MaximumAppliedOnDate are
        /// exposed as the allowed window.
        /// </summary>
        public DateTime AppliedOn
        {
            get { return _appliedOn; }
            set { SetProperty(ref _appliedOn, value); }
        }

        public DateTime MinimumAppliedOnDate
        {
            get { return _minimumAppliedOnDate; }
            set { SetProperty(ref _minimumAppliedOnDate, value); }
        }

        public DateTime MaximumAppliedOnDate
        {
            get { return _maximumAppliedOnDate; }
            set { SetProperty(ref _maximumAppliedOnDate, value); }
        }

        public string EmployerName
        {
            get { return _employerName; }
            set { SetProperty(ref _employerName, value); }
        }

        public string ContactName
        {
            get { return _contactName; }
            set { SetProperty(ref _contactName, value); }
        }

        public string ContactPhone
        {
            get { return _contactPhone; }
            set { SetProperty(ref _contactPhone, value); }
        }

        public string ContactEmail
        {
            get { return _contactEmail; }
            set { SetProperty(ref _contactEmail, value); }
        }

        public string JobTitle
        {
            get { return _jobTitle; }
            set { SetProperty(ref _jobTitle, value); }
        }

        public string Location
        {
            get { return _location; }
            set { SetProperty(ref _location, value); }
        }

        /// <summary>
        /// Holds "Added by ..." text or empty; any non-empty value makes EvaluateEditableState lock
        /// a loaded record.
        /// </summary>
        public string CreatedByUser
        {
            get { return _createdByUser; }
            set { SetProperty(ref _createdByUser, value); }
        }

        public string NLRZeroPointExplanation
        {
            get { return _nLRZeroPointExplanation; }
            set { SetProperty(ref _nLRZeroPointExplanation, value); }
        }

        /// <summary>
        /// Within this class set only by EvaluateAvailableContactMethod: it follows IsEditable, but
        /// is forced false when the record uses one of the two fixed online methods.
        /// </summary>
        public bool CanSelectContactMethod
        {
            get { return _canSelectContactMethod; }
            set { SetProperty(ref _canSelectContactMethod, value); }
        }

        public bool HasReEngagement
        {
            get { return _hasReEngagement; }
            set
            {
                // Re-evaluated because a record saved to re-engagement is locked only while the
                // job seeker has re-engagement.
                if (SetProperty(ref _hasReEngagement, value))
                {
                    EvaluateEditableState();
                }
            }
        }

        public bool AssignedToReEngagement
        {
            get { return _assignedToReEngagement; }
            set
            {
                // Toggled by TouchAssignToReEngagementCommand and loaded from
                // IsSavedToReEngagement; for a new entry it decides which insert call
                // SaveExternalJob uses.
                if (SetProperty(ref _assignedToReEngagement, value))
                {
                    OnPropertyChanged(nameof(CanAssignToReEngagement));
                }
            }
        }

        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }

        #endregion

        /// <summary>
        /// Section: Contructor.
        /// </summary>
        #region Contructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort.ExternalJobVM"/> class.
        /// </summary>
        public ExternalJobVM()
        {
            // Default window is one month back to today, used until a record is assigned.
            MinimumAppliedOnDate = DateTimeHelper.CurrentDate.AddMonths(-1);
            MaximumAppliedOnDate = DateTimeHelper.CurrentDate;

            // Design-time preview only: fills the form with random sample data.
            if (DesignMode.IsDesignModeEnabled)
            {
                // These are set before the record because the initializer below reads IsPBAS,
                // HasReEngagement, IsInsert and ContactMethods.
                IsPBAS = Utilities.RandomBool();
                HasReEngagement = Utilities.RandomBool();
                IsInsert = Utilities.RandomBool();
                ContactMethods = new ObservableCollection<AdwCode>(Utilities.GenerateAdwCodeList(2, 7));
                var occupationTitles = new List<string> { "Full time work", "Part time work", "Casual work" };
                // JobId is 0 for inserts, so the JobId link stays empty in that case.
                ExternalApplication = new ExternalApplication
                {
                    JobId = IsInsert ? 0 : Constants.Random.Next(100000, 999999),
                    ResumeId = Utilities.RandomBool() ? 1 : 0,
                    CoverLetterId = Utilities.RandomBool() ? 1 : 0,
                    ApplicationSentDate = Utilities.RandomDateTime(),
                    Notes = Utilities.GenerateSentences(),
                    JobLocation = Utilities.RandomWords(3, 7),
                    JobTitle = Utilities.RandomWords(2, 5),
                    AgentEmail = Utilities.GenerateEmail(),
                    AgentPhone = Utilities.GeneratePhone(),
                    ContactName = Utilities.RandomWords(1, 3),
                    AgentName = $"{Utilities.RandomWords(1, 3)} Pty Ltd",
                    IsAdvertised = IsPBAS ? Utilities.RandomBool() : (bool?) null,
                    CreatedByUser = Utilities.RandomBool() ? $"Added by {Utilities.GenerateWords(1)}" : string.Empty,
                    NLRExplanation = Utilities.RandomBool() ? Utilities.GenerateSentences() : string.Empty,
                    IsSavedToReEngagement = HasReEngagement && Utilities.RandomBool(),
                    IsDuplicateApplication = !IsInsert && Utilities.RandomBool(),
                    EmployerContacted = !IsInsert && Utilities.RandomBool(),
                    AdvertisedByCode = IsInsert ? string.Empty : Utilities.RandomBool() ? "AWEB" : string.Empty,
                    UnSatisfactoryReason = IsInsert ? string.Empty : Utilities.RandomBool() ? Utilities.RandomWords(1, 4) : string.Empty,
                    ApplicationMethod = IsInsert ? null : Utilities.RandomEntryFromList(ContactMethods).Code,
                    WorkType = IsInsert ? string.Empty : Utilities.RandomEntryFromList(occupationTitles)
                };

                // Set after the record so these random values replace the ones its setter derived,
                // including the editable state from EvaluateEditableState.
                HasContactDetailsRequirement = Utilities.RandomBool(0.7);
                IsEditable = Utilities.RandomBool();
            }
        }

        #endregion

        /// <summary>
        /// Section: Init.
        /// Information: Data initializations that are called from the viewmodel locator.
        /// </summary>
        #region Init

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override async Task Init()
        {
            // Loads the contact method codes related to "EXAP" and appends the two fixed online
            // methods. Assigning the list runs EvaluateAvailableContactMethod, which removes each
            // fixed method again unless the loaded record uses it, so they are offered only for
            // records already made through them.
            var methods = new ObservableCollection<AdwCode>(await _adwService.GetRelatedCodes("EXAP", "Y", false, true, false));
            methods.Add(_applyOnline);
            methods.Add(_emailContactDirectly);
            ContactMethods = methods;
            // Enables the save command only once the list is in place.
            SaveCommandEnabled = true;
        }

        #endregion

        #region Services

        /// <summary>
        /// Each call uses a new LocationController, since the _locationController property creates
        /// one on every access.
        /// </summary>
        public async Task<List<string>> GetLocationSuggestions(string location = "")
        {
            return await _locationController.GetSuburbSuggestions(location);
        }

        #endregion

        #region EventHandlers

        public void OnClearLocation()
        {
            Location = string.Empty;
            // Records the clear action, tagged with the screen name, for tracking.
            _trackService.TrackEvent("clear_location", new Dictionary<string, string>() { { "screen", "ExternalJob" } });
        }

        #endregion

        /// <summary>
        /// Saves the external job.
        /// </summary>
        private async Task SaveExternalJob()
        {
            // Builds a new record from the bound fields instead of changing the loaded one, so the
            // save does not modify the loaded instance. RequirementTypeCode is "PBAS" or "JSE"
            // depending on IsPBAS.
            ExternalApplication externalApplication = new ExternalApplication
            {
                ApplicationMethod = SelectedContactMethod?.Code ?? string.Empty,
                ApplicationSentDate = AppliedOn,
                Notes = Notes,
                JobLocation = Location,
                JobTitle = JobTitle,
                AgentEmail = ContactEmail,
                AgentPhone = ContactPhone,
                ContactName = ContactName,
                AgentName = EmployerName,
                IsSavedToReEngagement = AssignedToReEngagement,
                RequirementTypeCode = IsPBAS ? "PBAS" : "JSE"
            };

            // Copies the fields the form does not edit from the loaded record, so an update sends
            // the same ID, JobId, codes and Version; Version is copied only when non-empty.
            if(ExternalApplication != null)
            {
                externalApplication.JobId = ExternalApplication.JobId;
                externalApplication.WorkTypeCode = ExternalApplication.WorkTypeCode;
                externalApplication.ID = ExternalApplication.ID;
                externalApplication.OccupationCode = ExternalApplication.OccupationCode;

                if (!string.IsNullOrEmpty(ExternalApplication?.Version))
                {
                    externalApplication.Version = ExternalApplication.Version;
                }
            }

            // IsAdvertised is sent only for PBAS; otherwise the new record keeps its default
            // value.
            if (IsPBAS)
            {
                externalApplication.IsAdvertised = IsAdvertised;
            }

            // Validation runs before any progress indicator or service call; a non-empty message
            // skips saving and is shown as an alert at the end.
            var errorMessage = await ValidateApplicationHistory(externalApplication);

            if (string.IsNullOrEmpty(errorMessage))
            {
                var success = false;

                _messageService.ShowProgress("Saving");

                // A null loaded record means a new entry. New entries assigned to re-engagement go
                // through InsertExternalApplication with true, others through
                // CreateExternalApplication; updates use UpdateExternalApplication whatever the
                // assignment, which travels in IsSavedToReEngagement.
                if (ExternalApplication == null) // new
                {
                    success = AssignedToReEngagement
                        ? await ApplicationHistoryInsertAndAddToReEngagement(externalApplication)
                        : await ApplicationHistoryInsert(externalApplication);
                }
                else
                {
                    success = await ApplicationHistoryUpdate(externalApplication);
                }

                _messageService.HideProgress();

                // Only success sets the dashboard cache flag, broadcasts JobsChanged with a string
                // sender and closes the view; otherwise the form stays open with its entered
                // values.
                if (success)
                {
                    // Clear the dashboard cache so dashboard items are recalculated.
                    _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Dashboard;
                    MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.JobsChanged");
                    CloseView();
                }
            }

            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                // Shows every accumulated validation message in one alert.
                _messageService.DisplayAlertMessageDialog("Error", errorMessage);
            }
        }

        /// <summary>
        /// Validate the ApplicationHistory. Includes required field validation and checking the notes for blue words.
        /// </summary>
        /// <param name="externalApplication"></param>
        /// <returns></returns>
        private async Task<string> ValidateApplicationHistory(ExternalApplication externalApplication)
        {
            string errorMessage = string.Empty;

            // Messages accumulate one per line. For example, no contact method and no email or
            // phone gives "Please select a contact method", a new line, then "Please enter either
            // Email or Phone details".
            if (string.IsNullOrEmpty(externalApplication.ApplicationMethod))
            {
                errorMessage = "Please select a contact method";
            }

            // Skipped for email batch entries, where HasContactDetailsRequirement is false;
            // otherwise either email or phone is enough.
            if (HasContactDetailsRequirement && string.IsNullOrEmpty(externalApplication.AgentEmail) && string.IsNullOrEmpty(externalApplication.AgentPhone))
            {
                errorMessage += (string.IsNullOrEmpty(errorMessage) ? string.Empty : Environment.NewLine) + "Please enter either Email or Phone details";
            }

            // Checks the view model's Notes, which are the same text as the record's Notes; a
            // non-empty result from CheckBlueWords adds the service's own ErrorMessage.
            if (!string.IsNullOrEmpty(Notes))
            {
                var FoundBadWord = await _blueWordService.CheckBlueWords(Notes);
                if (!string.IsNullOrEmpty(FoundBadWord))
                {
                    errorMessage += (string.IsNullOrEmpty(errorMessage) ? string.Empty : Environment.NewLine) + _blueWordService.ErrorMessage;
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Inserts the ApplicationHistory.
        /// </summary>
        /// <returns><c>true</c> if this instance application history insert the specified externalApplication; otherwise, <c>false</c>.</returns>
        /// <param name="externalApplication">External application.</param>
        private async Task<bool> ApplicationHistoryInsert(ExternalApplication externalApplication)
        {
            _trackService.TrackEvent("Add_External_Job");

            // success stays false unless the service call runs and returns a non-null result; the
            // captured variable is read after the progress helper is awaited.
            var success = false;
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Adding data ...", async () =>
            {
                var result = await _jobApplicationService.CreateExternalApplication(externalApplication);
                success = result != null;
            });
            return success;
        }

        /// <summary>
        /// Same as ApplicationHistoryInsert, but calls InsertExternalApplication with true;
        /// SaveExternalJob picks this for new entries assigned to re-engagement.
        /// </summary>
        private async Task<bool> ApplicationHistoryInsertAndAddToReEngagement(ExternalApplication externalApplication)
        {
            _trackService.TrackEvent("Add_External_Job");

            var success = false;
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Adding data ...", async () =>
            {
                var result = await _jobApplicationService.InsertExternalApplication(externalApplication, true);
                success = result != null;
            });
            return success;
        }

        /// <summary>
        /// Tracked under its own event name; success means UpdateExternalApplication returned a
        /// non-null result.
        /// </summary>
        private async Task<bool> ApplicationHistoryUpdate(ExternalApplication externalApplication)
        {
            _trackService.TrackEvent("Update_External_Job");

            var success = false;
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Updating data ...", async () =>
            {
                var result = await _jobApplicationService.UpdateExternalApplication(externalApplication);
                success = result != null;
            });
            return success;
        }

        /// <summary>
        /// Decides IsEditable. A loaded record is locked when any listed condition holds;
        /// otherwise, and for new entries, editability equals IsCurrentPeriod. For example, a
        /// record with method "UPLO" that is saved to re-engagement, has no creator text, is in the
        /// current period and has the point requirement active is editable, while the same record
        /// with method "APTR" is not.
        /// </summary>
        private void EvaluateEditableState()
        {
            if (ExternalApplication != null)
            {
                // Uses the stored IsSavedToReEngagement rather than AssignedToReEngagement, so
                // toggling the assignment in the form does not change the lock.
                var lockFormEditing = (HasReEngagement && ExternalApplication.IsSavedToReEngagement && !ExternalApplication.ApplicationMethod.Equals("UPLO")) // external application was originally synced from RE and remains there
                                      || !string.IsNullOrEmpty(CreatedByUser) // external application was manually added by another user
                                      || !IsCurrentPeriod
                                      || !PointRequirementActive
                                      || ExternalApplication.ApplicationMethod == "APTR"
                                      || ExternalApplication.ApplicationMethod == "EMAI";

                if (lockFormEditing)
                {
                    IsEditable = false;
                    return;
                }
            }

            // Reached for new entries or unlocked records; an unlocked record is always in the
            // current period here, because !IsCurrentPeriod locks it.
            IsEditable = IsCurrentPeriod;
        }

        /// <summary>
        /// Keeps the two fixed online methods in the list only when the loaded record uses them,
        /// then selects that method and blocks changing it. For example, a record with method
        /// "EMAI" has "APTR" removed, "EMAI" added back if missing and selected, and
        /// CanSelectContactMethod set false. A null or empty list is left alone, but the notices at
        /// the end are still raised.
        /// </summary>
        private void EvaluateAvailableContactMethod()
        {
            if (ContactMethods?.Any() ?? false)
            {
                // Starts from IsEditable; a matching fixed method below overrides it to false.
                CanSelectContactMethod = IsEditable;

                var existsAlready = ContactMethods.Contains(_applyOnline);

                if (ExternalApplication?.ApplicationMethod?.Equals(_applyOnline.Code) == true)
                {
                    if (!existsAlready)
                    {
                        ContactMethods.Add(_applyOnline);
                    }

                    SelectedContactMethod = _applyOnline;
                    CanSelectContactMethod = false;
                }
                else if (existsAlready)
                {
                    ContactMethods.Remove(_applyOnline);
                }

                existsAlready = ContactMethods.Contains(_emailContactDirectly);

                if (ExternalApplication?.ApplicationMethod?.Equals(_emailContactDirectly.Code) == true)
                {
                    if (!existsAlready)
                    {
                        ContactMethods.Add(_emailContactDirectly);
                    }

                    SelectedContactMethod = _emailContactDirectly;
                    CanSelectContactMethod = false;
                }
                else if (existsAlready)
                {
                    ContactMethods.Remove(_emailContactDirectly);
                }
            }

            // CanSaveForm and CanAssignToReEngagement depend on IsEditable and the selection, so
            // they are refreshed on every run.
            OnPropertyChanged(nameof(CanSaveForm));
            OnPropertyChanged(nameof(CanAssignToReEngagement));
        }

        /// <summary>
        /// Fetches the resume or cover letter by its id, using 0 when the id is missing, under a
        /// temporary name such as "Resume12", then opens it in the document viewer only if the
        /// download reports that it exists.
        /// </summary>
        private async Task DownloadDocument(JobSeekerDocumentType jobSeekerDocumentType)
        {
            DownloadFile document = null;

            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...", async () =>
            {
                string documentName = GetTemporaryDocumentFileName(jobSeekerDocumentType);
                document = await _jobSeekerDocumentService.GetCandidateDocument(documentName, jobSeekerDocumentType == JobSeekerDocumentType.CoverLetter ?
                    (ExternalApplication.CoverLetterId ?? 0) : (ExternalApplication.ResumeId ?? 0));
            });

            if (document?.Exists ?? false)
            {
                // The cover letter gets a fixed display name; the resume uses
                // Constants.ResumeWithAccent with its first character upper-cased, or an empty
                // string if that yields null.
                document.FileDisplayName = jobSeekerDocumentType == JobSeekerDocumentType.CoverLetter ? "Cover Letter" : Constants.ResumeWithAccent.ToUpperFirstChar() ?? "";
                _documentViewer.NavigateToFileContentTypeDisplay(document);
            }
        }

        private string GetTemporaryDocumentFileName(JobSeekerDocumentType jobSeekerDocumentType)
        {
            // Names are the document type plus the id, for example "CoverLetter7", with 0 when the
            // id is missing.
            return jobSeekerDocumentType == JobSeekerDocumentType.CoverLetter ? $"CoverLetter{ExternalApplication.CoverLetterId ?? 0}" : $"Resume{ExternalApplication.ResumeId ?? 0}";
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        private void CloseView()
        {
            // Clearing the record runs the setter's null path, which resets every field to empty
            // defaults and today's date; this happens only when a record was loaded.
            if (ExternalApplication != null)
            {
                ExternalApplication = null;
            }
            // Tells listeners for this message name, with a string sender, to close the form.
            MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.CloseExternalJobApplication");
        }
    }
}
