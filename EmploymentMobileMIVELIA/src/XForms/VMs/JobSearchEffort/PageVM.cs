/*
 * Backs the screen where a job seeker reviews reporting periods and records job search efforts or
 * points activities. It holds one child view model per panel or form, plus flags that say which
 * form overlay is visible. Init reads the registration to learn whether the points model applies,
 * then FetchEfforts loads every period, restores or picks the selected one and hands it to
 * ProcessJobSeekerEffortChange. That method fills the matching child view models and rebuilds the
 * summary through ProcessJobEffortData. OnAppearing subscribes the MessagingCenter handlers
 * through which child view models and popups ask this page to open or close a form, change period
 * or refetch, and OnDisappearing removes them and clears cached effort data.
 * SelectedJobSeekerEffort, ReEngagement and IsPBAS are shared state read by many handlers, so they
 * must be set before a form is opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.Extensions;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Models.CMS;
using Employment.Mobile.SystemPortable.Helpers;
using Rg.Plugins.Popup.Services;
using Serilog;
using Xamarin.Forms;
using JobApplication = Employment.Mobile.MIVELIA.Portable.Models.JobApplication;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    /// <summary>
    /// Page-level view model; every child view model is created in its property initialiser, so all
    /// of them exist before the constructor passes them to AddVMPage.
    /// </summary>
    public class PageVM : BaseViewModel
    {
        /// <summary>
        /// Reason tag for the period picker; it is also appended to the MessagingCenter message
        /// name the picker selection arrives on, so the Subscribe in OnAppearing and the
        /// Unsubscribe in OnDisappearing must build the same string from it.
        /// </summary>
        private readonly string _reasonForPicker = "JobEffortPeriods";
        /// <summary>
        /// Group titles double as routing keys: the picker handler compares the chosen item's
        /// GroupTitle with these values to decide whether to search points periods or job search
        /// periods.
        /// </summary>
        private readonly string _periodGroupTitle = "Point Efforts";
        private readonly string _jseGroupTitle = "Job Search Efforts";

        /// <summary>
        /// Panel for non-points periods; ProcessJobSeekerEffortChange compares its JobseekerEffort
        /// with the requested period to decide whether a reload is needed, and ProcessJobEffortData
        /// reads its effort to build the summary.
        /// </summary>
        public JobSearchEffortVM JobSearchEffort { get; set; } = new JobSearchEffortVM { CanNavigateToJobSearchEffort = false };
        /// <summary>
        /// Panel for points periods; its JobseekerEffort takes part in the same reload check as the
        /// non-points panel when IsPBAS is true.
        /// </summary>
        public PBASJobSearchEffortVM PBASJobSearchEffort { get; set; } = new PBASJobSearchEffortVM { CanNavigateToJobSearchEffort = false };
        public JobApplicationsVM JobApplications { get; set; } = new JobApplicationsVM();
        public SummaryInformationVM Summary { get; set; } = new SummaryInformationVM();
        public JobEffortOptionsVM JobEffortOptions { get; set; } = new JobEffortOptionsVM();
        public ExternalJobVM ExternalJob { get; set; } = new ExternalJobVM();
        public EvidenceUploadVM EvidenceUpload { get; set; } = new EvidenceUploadVM();
        public EvidenceDisplayVM EvidenceDisplay { get; set; } = new EvidenceDisplayVM();
        public PBASReportPointsVM PBASReportPoints { get; set; } = new PBASReportPointsVM();
        public PBASPointsValueVM PBASPointsValue { get; set; } = new PBASPointsValueVM();
        public PBASActivationTasksVM PBASActivationTasks { get; set; } = new PBASActivationTasksVM();
        public PBASCareerProfileVM PBASCareerProfile { get; set; } = new PBASCareerProfileVM();
        public PBASInterviewVM PBASJobInterview { get; set; } = new PBASInterviewVM();
        public PBASCommencedJobVM PBASCommencedJob { get; set; } = new PBASCommencedJobVM();
        public PBASPaidWorkReportVM PBASPaidWorkReport { get; set; } = new PBASPaidWorkReportVM();
        public PBASVolunteerWorkVM PBASVolunteerWork { get; set; } = new PBASVolunteerWorkVM();
        public PBASAdHocVM PBASAdHoc { get; set; } = new PBASAdHocVM();
        public GenericBannerVM InformationBanner { get; set; } = new GenericBannerVM();

        /// <summary>
        /// Services are resolved from ServiceFactory on every access rather than held in fields.
        /// </summary>
        private IJobApplicationService _jobApplicationService => ServiceFactory.Resolve<IJobApplicationService>();
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private Portable.Services.Interface.IJobEffortService _jobEffortService => ServiceFactory.Resolve<Portable.Services.Interface.IJobEffortService>();
        private Portable.Services.Interface.IPointsService _pointsService => ServiceFactory.Resolve<Portable.Services.Interface.IPointsService>();

        /// <summary>
        /// Set after the first NullReferenceException in ReFetchAndUpdateJobSearchEffort so that
        /// only one automatic retry happens; only Init sets it back to false.
        /// </summary>
        private bool _dodgyJSEFetchRetry;
        /// <summary>
        /// Filled from the registration in Init; GetNoJobSearchTargetText fetches it from the
        /// service only if it is still null.
        /// </summary>
        private Base.Portable.Models.Digital.DigitalJobSeekerInfo _digitalJobSeekerInfo;

        /// <summary>
        /// True when the selected period has no NoLongerRequiredText. With no selected period the
        /// null-conditional yields null, which also counts as empty, so the result is true.
        /// </summary>
        private bool _hasPointRequirement => string.IsNullOrEmpty(SelectedJobSeekerEffort?.NoLongerRequiredText);
        /// <summary>
        /// False when no period is selected; computed on each read, so ProcessJobSeekerEffortChange
        /// raises its change notification by hand.
        /// </summary>
        public bool IsCurrentPeriodSelected => SelectedJobSeekerEffort?.IsCurrentApplicationPeriod ?? false;

        /// <summary>
        /// HTML block whose link target is the app navigation preface followed by
        /// DiversificationSurvey, so the link is handled as in-app navigation rather than as a web
        /// address.
        /// </summary>
        public string DiversificationSurveyText => @"<h2>What have you done differently?</h2>
<p>You have a requirement in your Job Plan to take a different approach to looking for work. <a href='" + SystemPortable.Constants.HtmlAppPageNavigationPreface + @"DiversificationSurvey'>Tell us what you've tried</a> this reporting period.</p>";

        public string ReEngagementText => "Please note that your Provider will review the quality of your re-engagement Job Search efforts as you submit them. If your re-engagement Job Search efforts are not of an acceptable standard, your Job Search count may change. Please monitor carefully.";

        /// <summary>
        /// Before loading finishes the title is Loading data; afterwards it is Points for
        /// points-model users and Job Search Effort for everyone else. The HasLoaded and IsPBAS
        /// setters raise change notifications for it.
        /// </summary>
        public string Title => HasLoaded ? IsPBAS ? "Points" : "Job Search Effort" : "Loading data";

        public Portable.Models.ReEngagement.ReEngagement ReEngagement { get; set; }

        /// <summary>
        /// Toggled only by the PictureViewerModal open and close messages.
        /// </summary>
        public bool HasImageDisplayModelOpen { get; set; }

        private bool _hasLoaded;
        /// <summary>
        /// Only on an actual change does the setter notify Title and broadcast the new title on
        /// JobseekerEffortTitleChange with a string sender, so a listener elsewhere can update its
        /// heading.
        /// </summary>
        public bool HasLoaded { get => _hasLoaded; set { if (SetProperty(ref _hasLoaded, value)) { OnPropertyChanged(nameof(Title)); MessagingCenter.Send("GenericStringSource", "JobseekerEffortTitleChange", Title); } } }

        private bool _isBusyRefreshing;
        /// <summary>
        /// Cleared by PullToRefresh once the fetch completes.
        /// </summary>
        public bool IsBusyRefreshing { get => _isBusyRefreshing; set => SetProperty(ref _isBusyRefreshing, value); }

        private bool _isPullToRefreshEnabled;
        public bool IsPullToRefreshEnabled { get => _isPullToRefreshEnabled; set => SetProperty(ref _isPullToRefreshEnabled, value); }

        private JobseekerEffort _selectedJobSeekerEffort;
        /// <summary>
        /// Setting this only raises a change notification; loading the period's data is done
        /// separately by ProcessJobSeekerEffortChange.
        /// </summary>
        public JobseekerEffort SelectedJobSeekerEffort { get => _selectedJobSeekerEffort; set => SetProperty(ref _selectedJobSeekerEffort, value); }

        private ObservableCollection<JobseekerEffort> _jobSeekerEfforts;
        /// <summary>
        /// Replaced wholesale by FetchEfforts; ReFetchAndUpdateJobSearchEffort edits it in place by
        /// index and may append the current period to it.
        /// </summary>
        public ObservableCollection<JobseekerEffort> JobSeekerEfforts { get => _jobSeekerEfforts; set => SetProperty(ref _jobSeekerEfforts, value); }

        /// <summary>
        /// A new Command instance is created on each read of these properties.
        /// </summary>
        public ICommand PullToRefreshCommand => new Command(async () => await PullToRefresh());

        public ICommand ShowEffortsCommand => new Command(async () => await LoadEffortsOnPicker());

        private string _noTargetText;
        /// <summary>
        /// Loaded by FetchEfforts for non-points users, and only while it is still empty.
        /// </summary>
        public string NoTargetText { get => _noTargetText; set => SetProperty(ref _noTargetText, value); }

        private bool _isPBAS;
        /// <summary>
        /// A change also notifies Title and HistoricView, both of which are derived from this flag.
        /// </summary>
        public bool IsPBAS { get => _isPBAS; set { if (SetProperty(ref _isPBAS, value)) { OnPropertyChanged(nameof(Title)); OnPropertyChanged(nameof(HistoricView)); } } }

        private bool _pbasView;
        /// <summary>
        /// True when the selected period is a points period; set by ProcessJobSeekerEffortChange
        /// before the panels are filled.
        /// </summary>
        public bool PbasView { get => _pbasView; set { if (SetProperty(ref _pbasView, value)) OnPropertyChanged(nameof(HistoricView)); } }

        private bool _hasDiversificationSurvey;
        public bool HasDiversificationSurvey { get => _hasDiversificationSurvey; set => SetProperty(ref _hasDiversificationSurvey, value); }

        private bool _hasNoTargetText;
        public bool HasNoTargetText { get => _hasNoTargetText; set => SetProperty(ref _hasNoTargetText, value); }

        private bool _hasReengagementText;
        public bool HasReengagementText { get => _hasReengagementText; set => SetProperty(ref _hasReengagementText, value); }

        /// <summary>
        /// True when the selected period's kind differs from the user's model. For example, a
        /// points user viewing an older job search period has PbasView false and IsPBAS true, which
        /// gives true.
        /// </summary>
        public bool HistoricView => PbasView != IsPBAS;

        private bool _showExternalJob;
        /// <summary>
        /// The nine Show flags for forms, from here to ShowPBASAdHoc, are kept mutually exclusive
        /// by ShowView; ShowSummary and ShowInformationBanner are managed separately.
        /// </summary>
        public bool ShowExternalJob { get => _showExternalJob; set => SetProperty(ref _showExternalJob, value); }

        private bool _showEvidenceUpload;
        public bool ShowEvidenceUpload { get => _showEvidenceUpload; set => SetProperty(ref _showEvidenceUpload, value); }

        private bool _showSummary;
        public bool ShowSummary { get => _showSummary; set => SetProperty(ref _showSummary, value); }

        private bool _showEvidenceDisplay;
        public bool ShowEvidenceDisplay { get => _showEvidenceDisplay; set => SetProperty(ref _showEvidenceDisplay, value); }

        private bool _showPBASCareerProfile;
        public bool ShowPBASCareerProfile { get => _showPBASCareerProfile; set => SetProperty(ref _showPBASCareerProfile, value); }

        private bool _showPBASJobInterview;
        public bool ShowPBASJobInterview { get => _showPBASJobInterview; set => SetProperty(ref _showPBASJobInterview, value); }

        private bool _showPBASCommencedJob;
        public bool ShowPBASCommencedJob { get => _showPBASCommencedJob; set => SetProperty(ref _showPBASCommencedJob, value); }

        private bool _showPBASPaidWorkReport;
        public bool ShowPBASPaidWorkReport { get => _showPBASPaidWorkReport; set => SetProperty(ref _showPBASPaidWorkReport, value); }

        private bool _showPBASVolunteerWork;
        public bool ShowPBASVolunteerWork { get => _showPBASVolunteerWork; set => SetProperty(ref _showPBASVolunteerWork, value); }

        private bool _showPBASAdHoc;
        public bool ShowPBASAdHoc { get => _showPBASAdHoc; set => SetProperty(ref _showPBASAdHoc, value); }

        private bool _showInformationBanner;
        /// <summary>
        /// Set as a side effect of GetInformationBanner, to whether a banner was built.
        /// </summary>
        public bool ShowInformationBanner { get => _showInformationBanner; set => SetProperty(ref _showInformationBanner, value); }

        /// <summary>
        /// Passes every child view model to AddVMPage, then, only in design mode, fills the page
        /// with random sample state so a previewer has something to render; at run time Init does
        /// the loading.
        /// </summary>
        public PageVM()
        {
            AddVMPage(JobSearchEffort);
            AddVMPage(PBASJobSearchEffort);
            AddVMPage(JobApplications);
            AddVMPage(Summary);
            AddVMPage(JobEffortOptions);
            AddVMPage(ExternalJob);
            AddVMPage(EvidenceUpload);
            AddVMPage(EvidenceDisplay);
            AddVMPage(PBASActivationTasks);
            AddVMPage(PBASReportPoints);
            AddVMPage(PBASPointsValue);
            AddVMPage(PBASCareerProfile);
            AddVMPage(PBASJobInterview);
            AddVMPage(PBASCommencedJob);
            AddVMPage(PBASPaidWorkReport);
            AddVMPage(PBASVolunteerWork);
            AddVMPage(InformationBanner);
            AddVMPage(PBASAdHoc);

            // Hides the title of the non-points panel on this page.
            JobSearchEffort.ShowTitle = false;
            if (DesignMode.IsDesignModeEnabled)
            {
                // Random flags choose which sections appear in the preview. The external job form
                // can be on only when the upload form is off, so at most one of these two overlays
                // shows.
                IsPBAS = Utilities.RandomBool(0.5);
                ShowSummary = Utilities.RandomBool(0.5);
                HasDiversificationSurvey = Utilities.RandomBool(0.5);
                ShowEvidenceUpload = Utilities.RandomBool(0.2);
                ShowExternalJob = !ShowEvidenceUpload && Utilities.RandomBool(0.2);

                var tmpJobSeekerEfforts = new List<JobseekerEffort>();

                // Builds three consecutive one-month periods starting three months back, so the
                // last one ends on the current date; that last period is selected.
                var tmpOffsetAdjustment = 3;
                var tmpEffortStart = DateTimeHelper.CurrentDateTime.AddMonths(-tmpOffsetAdjustment);

                for (var x = 0; x < tmpOffsetAdjustment; x++)
                {
                    tmpJobSeekerEfforts.Add(new JobseekerEffort { StartDate = tmpEffortStart, EndDate = tmpEffortStart.AddMonths(1) });
                    tmpEffortStart = tmpEffortStart.AddMonths(1);
                }

                JobSeekerEfforts = new ObservableCollection<JobseekerEffort>(tmpJobSeekerEfforts);
                SelectedJobSeekerEffort = tmpJobSeekerEfforts.LastOrDefault();

                // About half of the points previews also open a randomly chosen form overlay.
                if (IsPBAS && Utilities.RandomBool(0.5))
                {
                    ShowView(Utilities.RandomEnum<View>());
                }
                HasLoaded = true;
            }
        }

        /// <summary>
        /// Wires up every MessagingCenter handler the page reacts to while it is visible. The two
        /// handlers registered with this as subscriber and a typed sender are unsubscribed first,
        /// so repeated appearances do not stack duplicate callbacks.
        /// </summary>
        public override async Task OnAppearing()
        {
            MessagingCenter.Unsubscribe<string, Portable.Models.JobSearchEffort.TaskPointValue>(this, "ReportPoints.AddPointsActivity");
            // Adds a new points activity chosen from the report points list. The chosen
            // TaskPointValue is stored in PBASPointsValue, and its TaskType selects which blank
            // insert form to prepare and show; a null selection does nothing.
            MessagingCenter.Subscribe<string, Portable.Models.JobSearchEffort.TaskPointValue>(this, "ReportPoints.AddPointsActivity", (_, selectedPointsType) =>
            {
                Log.Verbose("PageVM.OnAppearing: ReportPoints.AddPointsActivity event.");
                if (selectedPointsType != null)
                {
                    PBASPointsValue.Model = selectedPointsType;

                    // Each case puts the target form into insert mode and clears leftovers from
                    // its last use before ShowView makes it the only visible overlay.
                    switch (selectedPointsType.TaskType)
                    {
                        case "CareerProfileJobSeekerDeclaration":
                            // A missing point value is shown as 0, and the declaration must be
                            // accepted again each time the form opens.
                            PBASCareerProfile.PointsValue = selectedPointsType.PointValue ?? 0;
                            PBASCareerProfile.AcceptedDeclaration = false;
                            // Carries over whether a career profile declaration already appears
                            // among the current activation tasks.
                            PBASCareerProfile.AssignedCareerProfileThisPeriod = PBASActivationTasks.HasCareerProfileDeclaration;
                            ShowView(View.PBASCareerProfileForm);
                            break;
                        case "JobApplicationBulkUpload":
                            EvidenceUpload.HasReEngagement = false;
                            EvidenceUpload.IsPBAS = IsPBAS;
                            ShowView(View.EditableUploadEvidenceForm);
                            break;
                        case "JobInterviewJobSeekerCreated":
                            // New interviews start editable, dated today, with a blank
                            // explanation. When a period is selected the allowed dates are limited
                            // to its start and end; otherwise the previous limits remain.
                            PBASJobInterview.IsInsert = PBASJobInterview.IsEditable = true;
                            PBASJobInterview.JobInterview = null;
                            PBASJobInterview.InterviewDate = DateTimeHelper.CurrentDate;
                            PBASJobInterview.NLRZeroPointExplanation = string.Empty;

                            if (SelectedJobSeekerEffort != null)
                            {
                                PBASJobInterview.MinimumInterviewDate = SelectedJobSeekerEffort.StartDate;
                                PBASJobInterview.MaximumInterviewDate = SelectedJobSeekerEffort.EndDate;
                            }

                            ShowView(View.PBASJobInterview);
                            break;
                        case "JobApplicationManual":
                            // Manual job applications reuse the external job form in insert mode,
                            // with no re-engagement link, defaulting to an advertised job applied
                            // for today.
                            ExternalJob.IsPBAS = IsPBAS;
                            ExternalJob.HasReEngagement = false;
                            ExternalJob.ExternalApplication = null;
                            ExternalJob.AppliedOn = DateTimeHelper.CurrentDate;
                            ExternalJob.IsCurrentPeriod = IsCurrentPeriodSelected;
                            ExternalJob.IsInsert = true;
                            ExternalJob.IsAdvertised = true;

                            if (SelectedJobSeekerEffort != null)
                            {
                                ExternalJob.MinimumAppliedOnDate = SelectedJobSeekerEffort.StartDate;
                                ExternalJob.MaximumAppliedOnDate = SelectedJobSeekerEffort.EndDate;
                            }

                            ShowView(View.ExternalJobForm);
                            break;
                        case "CommencedJob":
                            // A new commenced job starts editable, dated today, and limited to the
                            // selected period's dates when a period is selected.
                            PBASCommencedJob.IsInsert = PBASCommencedJob.IsEditable = true;
                            PBASCommencedJob.CommencedJob = null;
                            PBASCommencedJob.StartDate = DateTimeHelper.CurrentDate;
                            PBASCommencedJob.NLRZeroPointExplanation = string.Empty;

                            if (SelectedJobSeekerEffort != null)
                            {
                                PBASCommencedJob.MinimumStartDate = SelectedJobSeekerEffort.StartDate;
                                PBASCommencedJob.MaximumStartDate = SelectedJobSeekerEffort.EndDate;
                            }

                            ShowView(View.PBASCommencedJob);
                            break;
                        case "PaidWork":
                            // Paid work and volunteering clear the points value set at the top of
                            // this handler, so PBASPointsValue holds no model while these forms
                            // are open.
                            PBASPointsValue.Model = null;
                            PBASPaidWorkReport.IsInsert = PBASPaidWorkReport.IsEditable = true;
                            PBASPaidWorkReport.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;

                            // Chooses which activation-task flag counts as already assigned: the
                            // re-engagement one when a re-engagement requirement is current,
                            // otherwise the ordinary one. For example, HasReEngagement false and
                            // HasPaidWorkReport true give true.
                            PBASPaidWorkReport.AssignedPaidWorkThisPeriod = (PBASPaidWorkReport.HasReEngagement && PBASActivationTasks.HasPaidWorkReportForReEngagement)
                                                                            || (!PBASPaidWorkReport.HasReEngagement && PBASActivationTasks.HasPaidWorkReport);

                            PBASPaidWorkReport.PaidWorkReport = null;
                            PBASPaidWorkReport.NLRZeroPointExplanation = string.Empty;
                            ShowView(View.PBASPaidWorkReport);
                            break;
                        case "Volunteering":
                            PBASPointsValue.Model = null;
                            // Locked only when the current period is selected, the period has
                            // NoLongerRequiredText (so no point requirement) and volunteer work
                            // with points is already recorded.
                            PBASVolunteerWork.VoluntaryWorkIsLocked = IsCurrentPeriodSelected && !_hasPointRequirement && PBASActivationTasks.HasVoluntaryWorkWithPoints;
                            PBASVolunteerWork.IsInsert = PBASVolunteerWork.IsEditable = true;
                            PBASVolunteerWork.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                            PBASVolunteerWork.Model = null;
                            PBASVolunteerWork.NLRZeroPointExplanation = string.Empty;
                            ShowView(View.PBASVolunteerWork);
                            break;
                        default:
                            // Any other TaskType is accepted only if its category is ADHOC; such a
                            // form is editable only while the current period is selected.
                            if (selectedPointsType.ActivationTaskCategory.Equals("ADHOC"))
                            {
                                PBASAdHoc.IsInsert = true;
                                PBASAdHoc.IsEditable = IsCurrentPeriodSelected;

                                PBASAdHoc.AdHocTaskTitle = selectedPointsType.MiveliaActivationTaskName;
                                PBASAdHoc.AdHocTaskDescription = selectedPointsType.ActivationTaskDescription;
                                PBASAdHoc.UnitType = selectedPointsType.UnitType;
                                // Counts as already assigned when the unit type is not PerEach and
                                // the same TaskType appears in HasAdHocTaskTypes; a null list
                                // gives false through the == true comparison.
                                PBASAdHoc.AssignedAdHocTaskThisPeriod = !selectedPointsType.UnitType.Equals("PerEach")
                                                                        && PBASActivationTasks.HasAdHocTaskTypes?.Any(b => b.Equals(selectedPointsType.TaskType)) == true;
                                PBASAdHoc.TaskType = selectedPointsType.TaskType;
                                PBASAdHoc.AcceptedDeclaration = false;
                                PBASAdHoc.NLRZeroPointExplanation = string.Empty;
                                ShowView(View.PBASAdHoc);
                            }
                            else
                            {
                                // Unknown task types are logged as an error with their identifying
                                // fields, and the user gets a popup message instead of a form.
                                var tmpInfo = $"Not supported TaskPointValue selected, TaskType:{selectedPointsType.TaskType}, MiveliaActivationTaskName:{selectedPointsType.MiveliaActivationTaskName}, ActivationTaskCategory:{selectedPointsType.ActivationTaskCategory}, TaskPointValueId:{selectedPointsType.TaskPointValueId}";
                                Log.Error(new Exception(tmpInfo), tmpInfo);
                                _messageService.DisplayPopupMessage("This points type isn't supported yet, we've logged an event to fix the issue.");
                            }
                            break;
                    }
                }
            });

            MessagingCenter.Unsubscribe<PBASActivationTasksVM, PBASActivationTaskVM>(this, "JobSearchEffort.OpenActivationTask");
            // Opens an existing activation task for viewing or editing. Each case pattern-matches
            // the activation model's runtime type; if it is not the expected type, nothing is
            // shown and any open form stays as it was.
            MessagingCenter.Subscribe<PBASActivationTasksVM, PBASActivationTaskVM>(this, "JobSearchEffort.OpenActivationTask", async (_, activationTaskVM) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.OpenActivationTask event.");

                // Status-only task types get a point value of -1; all others show the task's
                // calculated points converted to an int.
                PBASPointsValue.Model = new Portable.Models.JobSearchEffort.TaskPointValue { PointValue = MIVELIAConstants.StatusOnlyActivationTasks.Contains(activationTaskVM.ActivationTaskType) ? -1 : Convert.ToInt32(activationTaskVM.ActivationTask.CalculatePointsForDisplay) };

                switch (activationTaskVM.ActivationTaskType)
                {
                    // Interviews recorded by providers, the contact centre or department users
                    // open read-only, with the creator passed to the form.
                    case "JobInterviewProviderCreated":
                    case "JobInterviewContactCentre":
                    case "JobInterviewDepartmentUser":
                    case "JobInterviewProviderCreatedOffCalendar":
                        if (activationTaskVM.ActivationModel is Portable.Models.JobSearchEffort.JobInterview tmpJobInterview)
                        {
                            PBASJobInterview.JobInterview = tmpJobInterview;
                            PBASJobInterview.CreatedByUser = activationTaskVM.ActivationTask.CreatedByUser;
                            PBASJobInterview.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                            PBASJobInterview.IsInsert = PBASJobInterview.IsEditable = false;
                            ShowView(View.PBASJobInterview);
                        }
                        break;
                    case "JobInterviewJobSeekerCreated":
                        if (activationTaskVM.ActivationModel is Portable.Models.JobSearchEffort.JobInterview tmpJobInterviewEditable)
                        {
                            PBASJobInterview.JobInterview = tmpJobInterviewEditable;
                            PBASJobInterview.IsInsert = false;
                            PBASJobInterview.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                            // A job seeker's own interview is editable only in the current period,
                            // when it is not attached to a re-engagement requirement (a null or
                            // zero id both pass) and while the period still has a point
                            // requirement.
                            PBASJobInterview.IsEditable = IsCurrentPeriodSelected && !(tmpJobInterviewEditable.ReengagementRequirementId > 0) && _hasPointRequirement;
                            ShowView(View.PBASJobInterview);
                        }
                        break;
                    case "JobApplicationManual":
                    case "JobApplicationOnline":
                    case "JobApplicationEmailBatch":
                        // Online, email batch and manual applications are converted to an external
                        // application that carries the creator, unsatisfactory count, assessed
                        // reason and extra information. The form is told whether a point
                        // requirement is still active.
                        if (activationTaskVM.ActivationModel is JobApplication tmpJobApplication)
                        {
                            ExternalJob.IsPBAS = IsPBAS;
                            ExternalJob.HasReEngagement = false;
                            ExternalJob.ExternalApplication = tmpJobApplication.ToExternalApplication(activationTaskVM.ActivationTask.CreatedByUser, activationTaskVM.ActivationTask.UnSatisfactoryCount,
                                activationTaskVM.ActivationTask.AssessedReason, activationTaskVM.ActivationTask.ExtraInformation);
                            ExternalJob.IsCurrentPeriod = IsCurrentPeriodSelected;
                            ExternalJob.PointRequirementActive = _hasPointRequirement;
                            ExternalJob.IsInsert = false;
                            ShowView(View.ExternalJobForm);
                        }
                        break;
                    case "CommencedJob":
                        if (activationTaskVM.ActivationModel is Portable.Models.JobSearchEffort.CommencedJob tmpCommencedJob)
                        {
                            PBASCommencedJob.CommencedJob = tmpCommencedJob;
                            PBASCommencedJob.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                            // Same editability rule as for the job seeker's own interviews.
                            PBASCommencedJob.IsEditable = IsCurrentPeriodSelected && (!(tmpCommencedJob.ReengagementRequirementId > 0) && _hasPointRequirement);
                            PBASCommencedJob.IsInsert = false;
                            ShowView(View.PBASCommencedJob);
                        }
                        break;
                    case "CommencedJobProviderRecorded":
                    case "CommencedJobContactCentre":
                    case "CommencedJobDepartmentUser":
                        // Commenced jobs recorded by providers, the contact centre or department
                        // users open read-only.
                        if (activationTaskVM.ActivationModel is Portable.Models.JobSearchEffort.CommencedJob tmpCommencedJobProviderRecored)
                        {
                            PBASCommencedJob.CommencedJob = tmpCommencedJobProviderRecored;
                            PBASCommencedJob.CreatedByUser = activationTaskVM.ActivationTask.CreatedByUser;
                            PBASCommencedJob.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                            PBASCommencedJob.IsInsert = PBASCommencedJob.IsEditable = false;
                            ShowView(View.PBASCommencedJob);
                        }
                        break;
                    // Bulk uploads open in the read-only evidence display; the history is set and
                    // awaited before the form becomes visible.
                    case "JobApplicationBulkUpload":
                        if (activationTaskVM.ActivationModel is JobApplication tmpJobApplicationBulkUpload)
                        {
                            EvidenceDisplay.HasReEngagement = false;
                            await EvidenceDisplay.SetApplicationHistory(tmpJobApplicationBulkUpload.ToApplicationHistory(activationTaskVM.ActivationTask.CreatedByUser, activationTaskVM.ActivationTask.UnSatisfactoryCount,
                                activationTaskVM.ActivationTask.AssessedReason, activationTaskVM.ActivationTask.ExtraInformation), IsPBAS);
                            ShowView(View.UploadEvidenceForm);
                        }
                        break;
                    case "PaidWork":
                        if (activationTaskVM.ActivationModel is Portable.Models.JobSearchEffort.PaidWorkReport tmpPaidWorkReportpaidWorkReport)
                        {
                            PBASPaidWorkReport.CreatedByUser = activationTaskVM.ActivationTask.CreatedByUser;
                            PBASPaidWorkReport.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                            // CreatedByUser is assigned first because this check reads it back, so
                            // a report created by someone else is read-only even in the current
                            // period.
                            PBASPaidWorkReport.IsEditable = IsCurrentPeriodSelected && (!(tmpPaidWorkReportpaidWorkReport.ReEngagementRequirementId > 0) && string.IsNullOrEmpty(PBASPaidWorkReport.CreatedByUser) && _hasPointRequirement);
                            PBASPaidWorkReport.IsInsert = false;
                            PBASPaidWorkReport.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                            PBASPaidWorkReport.AssignedToReEngagement = tmpPaidWorkReportpaidWorkReport.ReEngagementRequirementId > 0;
                            PBASPaidWorkReport.PaidWorkReport = tmpPaidWorkReportpaidWorkReport;
                            // An existing report is never treated as a repeat assignment for this
                            // period.
                            PBASPaidWorkReport.AssignedPaidWorkThisPeriod = false;
                            ShowView(View.PBASPaidWorkReport);
                        }
                        break;
                    // Ad hoc declarations have no model type check; the form is built from the
                    // activation task's own fields.
                    case "AdHocDeclaration":
                        PBASAdHoc.CreatedByUser = activationTaskVM.ActivationTask.CreatedByUser;
                        PBASAdHoc.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                        PBASAdHoc.IsInsert = false;
                        // A null unit type becomes empty, so the PerEach comparison below cannot
                        // run on null.
                        PBASAdHoc.UnitType = activationTaskVM.ActivationTask.UnitType ?? string.Empty;

                        // A non-PerEach task whose link type is listed in HasAdHocTaskTypes counts
                        // as already assigned, which in turn makes it read-only through the rule
                        // below.
                        PBASAdHoc.AssignedAdHocTaskThisPeriod = !PBASAdHoc.UnitType.Equals("PerEach")
                                                                && PBASActivationTasks.HasAdHocTaskTypes?.Any(a => a.Equals(activationTaskVM.ActivationTask.ActivationTaskLinkType)) == true;

                        // Editable only when the current period is selected, the task is not tied
                        // to re-engagement, it is not already assigned this period, it has no
                        // CreatedByUser and a point requirement remains.
                        PBASAdHoc.IsEditable = IsCurrentPeriodSelected && !(activationTaskVM.ActivationTask.ReEngagementRequirementId > 0) && !PBASAdHoc.AssignedAdHocTaskThisPeriod && string.IsNullOrEmpty(PBASAdHoc.CreatedByUser) && _hasPointRequirement;
                        PBASAdHoc.AssignedToReEngagement = activationTaskVM.ActivationTask.ReEngagementRequirementId > 0;
                        PBASAdHoc.AdHocTaskTitle = activationTaskVM.ActivationTask.ActivationTaskName;
                        PBASAdHoc.AdHocTaskDescription = activationTaskVM.ActivationTask.ActivationTaskDescription;
                        PBASAdHoc.TaskType = activationTaskVM.ActivationTask.ActivationTaskLinkType;
                        PBASAdHoc.AcceptedDeclaration = false;
                        ShowView(View.PBASAdHoc);
                        break;
                    case "Volunteering":
                        if (activationTaskVM.ActivationModel is Portable.Models.JobSearchEffort.Work tmpWorkReport)
                        {
                            PBASVolunteerWork.VoluntaryWorkIsLocked = false;
                            PBASVolunteerWork.CreatedByUser = activationTaskVM.ActivationTask.CreatedByUser;
                            PBASVolunteerWork.NLRZeroPointExplanation = activationTaskVM.ActivationTask.ExtraInformation;
                            // Editable in the current period in either of two cases: the job
                            // seeker's own entry outside re-engagement while points are still
                            // required, or no point requirement remains and no volunteer work with
                            // points is recorded.
                            PBASVolunteerWork.IsEditable = IsCurrentPeriodSelected && ((!(tmpWorkReport.ReEngagementRequirementId > 0) && string.IsNullOrEmpty(PBASVolunteerWork.CreatedByUser) && _hasPointRequirement) || (!_hasPointRequirement && !PBASActivationTasks.HasVoluntaryWorkWithPoints));
                            PBASVolunteerWork.IsInsert = false;
                            PBASVolunteerWork.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                            PBASVolunteerWork.AssignedToReEngagement = tmpWorkReport.ReEngagementRequirementId > 0;
                            PBASVolunteerWork.Model = tmpWorkReport;
                            ShowView(View.PBASVolunteerWork);
                        }
                        break;
                }
            });

            // The picture viewer messages only track whether the image modal is open.
            MessagingCenter.Subscribe("GenericStringSource", "PictureViewerModal.Opened", (string _) =>
            {
                Log.Verbose("PageVM.OnAppearing: PictureViewerModal.Opened event.");
                HasImageDisplayModelOpen = true;
            });

            MessagingCenter.Subscribe("GenericStringSource", "PictureViewerModal.Closed", (string _) =>
            {
                Log.Verbose("PageVM.OnAppearing: PictureViewerModal.Closed event.");
                HasImageDisplayModelOpen = false;
            });

            // Edits an existing external application. When the history is present it is converted,
            // and the date range is limited to the selected period. When it is null, the form
            // keeps whatever ExternalApplication it already held. The re-engagement flag comes
            // from the current ReEngagement.
            MessagingCenter.Subscribe<JobApplicationsVM, ApplicationHistory>(this, "JobSearchEffort.EditExternalJobApplication", (sender, applicationHistory) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.EditExternalJobApplication event.");
                if (applicationHistory != null)
                {
                    ExternalJob.ExternalApplication = applicationHistory.ToExternalApplication();

                    if (SelectedJobSeekerEffort != null)
                    {
                        ExternalJob.MinimumAppliedOnDate = SelectedJobSeekerEffort.StartDate;
                        ExternalJob.MaximumAppliedOnDate = SelectedJobSeekerEffort.EndDate;
                    }
                }

                ExternalJob.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                ExternalJob.IsPBAS = IsPBAS;
                ExternalJob.IsInsert = false;
                ExternalJob.IsCurrentPeriod = IsCurrentPeriodSelected;
                ShowView(View.ExternalJobForm);
            });

            // Starts a blank external application in insert mode, dated today, with the date range
            // limited to the selected period when one is selected.
            MessagingCenter.Subscribe("GenericStringSource", "JobSearchEffort.OpenExternalJobApplication", (string _) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.OpenExternalJobApplication event.");
                ExternalJob.IsPBAS = IsPBAS;
                ExternalJob.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                ExternalJob.ExternalApplication = null;
                ExternalJob.AppliedOn = DateTimeHelper.CurrentDate;
                ExternalJob.IsInsert = true;
                ExternalJob.IsCurrentPeriod = IsCurrentPeriodSelected;

                if (SelectedJobSeekerEffort != null)
                {
                    ExternalJob.MinimumAppliedOnDate = SelectedJobSeekerEffort.StartDate;
                    ExternalJob.MaximumAppliedOnDate = SelectedJobSeekerEffort.EndDate;
                }

                ShowView(View.ExternalJobForm);
            });

            // The editable upload form receives the re-engagement and points flags before it is
            // shown.
            MessagingCenter.Subscribe("GenericStringSource", "JobSearchEffort.OpenUploadEvidence", (string _) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.OpenUploadEvidence event.");
                EvidenceUpload.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                EvidenceUpload.IsPBAS = IsPBAS;
                ShowView(View.EditableUploadEvidenceForm);
            });

            // The evidence history is set and awaited before the read-only display is shown.
            MessagingCenter.Subscribe<JobApplicationsVM, ApplicationHistory>(this, "JobSearchEffort.ViewUploadEvidence", async (sender, applicationHistory) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ViewUploadEvidence event.");
                EvidenceDisplay.HasReEngagement = ReEngagement?.HasCurrentReengagementRequirement ?? false;
                await EvidenceDisplay.SetApplicationHistory(applicationHistory, IsPBAS);
                ShowView(View.UploadEvidenceForm);
            });

            // Opens the career profile form without resetting any of its state.
            MessagingCenter.Subscribe("GenericStringSource", "JobSearchEffort.OpenPBASCareerProfileDeclaration", (string _) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.OpenPBASCareerProfileDeclaration event.");
                ShowView(View.PBASCareerProfileForm);
            });

            // Each Close message hides one form through HideView, which also clears
            // PBASPointsValue.Model.
            MessagingCenter.Subscribe("GenericStringSource", "JobSearchEffort.CloseExternalJobApplication", (string _) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.CloseExternalJobApplication event.");
                HideView(View.ExternalJobForm);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.CloseUploadEvidence", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.CloseUploadEvidence event.");
                HideView(View.EditableUploadEvidenceForm);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.CloseViewUploadEvidence", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.CloseViewUploadEvidence event.");
                HideView(View.UploadEvidenceForm);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASCareerProfileDisplay", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ClosePBASCareerProfileDisplay event.");
                HideView(View.PBASCareerProfileForm);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASJobInterviewDisplay", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ClosePBASJobInterviewDisplay event.");
                HideView(View.PBASJobInterview);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASCommencedJob", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ClosePBASCommencedJob event.");
                HideView(View.PBASCommencedJob);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASPaidWork", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ClosePBASPaidWork event.");
                HideView(View.PBASPaidWorkReport);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASVolunteerWork", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ClosePBASVolunteerWork event.");
                HideView(View.PBASVolunteerWork);
            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASAdHoc", (_) =>
            {
                Log.Verbose("PageVM.OnAppearing: JobSearchEffort.ClosePBASAdHoc event.");
                HideView(View.PBASAdHoc);
            });

            // Raised when jobs are added or changed; only the selected period is refetched, not
            // the whole list.
            MessagingCenter.Subscribe("GenericStringSource", "JobSearchEffort.JobsChanged", async (string _) =>
            {
                Log.Verbose("PageVM.Init: JobSearchEffort.JobsChanged event.");
                await ReFetchAndUpdateJobSearchEffort();
            });

            // Receives the period chosen in the popup opened by LoadEffortsOnPicker. The item's
            // text is matched against EffortDates only within the group it came from, so a points
            // period and a job search period with the same dates do not collide.
            MessagingCenter.Subscribe<PickerItem>(this, "GenericPicker.OnSelectedItem." + _reasonForPicker, async (PickerItem sender) =>
            {
                Log.Verbose("PageVM.OnAppearing: GenericPicker.OnSelectedItem. event.");
                if (sender != null)
                {
                    if (sender.GroupTitle == _periodGroupTitle)
                    {
                        SelectedJobSeekerEffort = JobSeekerEfforts?.FirstOrDefault(effort => effort.IsPbasPeriod && sender.ItemContent == effort.EffortDates);

                        // Choosing the period already loaded clears the panel's effort, so the
                        // inequality check in ProcessJobSeekerEffortChange passes and the period
                        // is reloaded.
                        if (SelectedJobSeekerEffort == PBASJobSearchEffort.JobseekerEffort)
                        {
                            PBASJobSearchEffort.JobseekerEffort = null;
                        }
                    }
                    else if (sender.GroupTitle == _jseGroupTitle)
                    {
                        SelectedJobSeekerEffort = JobSeekerEfforts?.FirstOrDefault(effort => !effort.IsPbasPeriod && sender.ItemContent == effort.EffortDates);

                        if (SelectedJobSeekerEffort == JobSearchEffort.JobseekerEffort)
                        {
                            JobSearchEffort.JobseekerEffort = null;
                        }
                    }

                    // If no effort matched, SelectedJobSeekerEffort is null and
                    // ProcessJobSeekerEffortChange does nothing.
                    await ProcessJobSeekerEffortChange(SelectedJobSeekerEffort);
                }
            });

            // A server error carrying key AT-001 triggers an alert. The periods are then refetched
            // and every open form overlay is closed.
            MessagingCenter.Subscribe<string, PresentableException>("GenericStringSource", "PresentableExceptionReceived", async (sender, presentableException) =>
            {
                if (presentableException?.Errors?.Any(e => e.Key == "AT-001") == true)
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Your reporting requirements have changed - press ok to see the changes", false);
                    await FetchEfforts();
                    HideAllViews();
                }
            });
        }

        /// <summary>
        /// Initial load. IsPBAS is read from the registration before FetchEfforts, because
        /// FetchEfforts picks its service by that flag. HasLoaded becomes true only after the
        /// fetch, so during the first load ProcessJobSeekerEffortChange leaves the progress
        /// indicator to this method.
        /// </summary>
        public override async Task Init()
        {
            _messageService.ShowProgress("Loading");

            var registration = await _jobSeekerService.GetJobSeekerRegistrationDetails();

            // A missing registration is treated as not points-based.
            IsPBAS = registration?.IsPBAS ?? false;
            _digitalJobSeekerInfo = registration?.DigitalJobSeekerInfo;

            await FetchEfforts();

            _messageService.HideProgress();
            HasLoaded = true;
            // Re-arms the single automatic retry in ReFetchAndUpdateJobSearchEffort.
            _dodgyJSEFetchRetry = false;
            // Announces completion with this view model as the sender.
            MessagingCenter.Send(this, "JobSearchEffort.Loaded");
        }

        /// <summary>
        /// Recomputes the summary from data already loaded; no fetch is made.
        /// </summary>
        public override async Task Refresh()
        {
            ProcessJobEffortData();
        }

        /// <summary>
        /// Removes the handlers added in OnAppearing, pairing each one with the subscriber, sender
        /// type and message name it was registered under, then clears the cached effort data.
        /// </summary>
        public override async Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.JobsChanged");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.OpenExternalJobApplication");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.OpenPBASCareerProfileDeclaration");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.OpenUploadEvidence");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "PictureViewerModal.Opened");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.CloseExternalJobApplication");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.CloseUploadEvidence");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASAdHoc");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASCareerProfileDisplay");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASCommencedJob");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASJobInterviewDisplay");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASPaidWork");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.ClosePBASVolunteerWork");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobSearchEffort.CloseViewUploadEvidence");
            MessagingCenter.Unsubscribe<PBASActivationTasksVM, PBASActivationTaskVM>(this, "JobSearchEffort.OpenActivationTask");
            MessagingCenter.Unsubscribe<string, Portable.Models.JobSearchEffort.TaskPointValue>(this, "ReportPoints.AddPointsActivity");
            MessagingCenter.Unsubscribe<JobApplicationsVM, ApplicationHistory>(this, "JobSearchEffort.ViewUploadEvidence");
            MessagingCenter.Unsubscribe<JobApplicationsVM, ApplicationHistory>(this, "JobSearchEffort.EditExternalJobApplication");
            MessagingCenter.Unsubscribe<PickerItem>(this, "GenericPicker.OnSelectedItem." + _reasonForPicker);
            MessagingCenter.Unsubscribe<string, PresentableException>("GenericStringSource", "PresentableExceptionReceived");
            ClearCache();
        }

        /// <summary>
        /// Loads the given period into the matching panel. It runs only for a non-null period that
        /// differs from the one the relevant panel already holds. The panel used for that
        /// comparison is chosen by IsPBAS, while the loading below is chosen by the period's own
        /// IsPbasPeriod.
        /// </summary>
        public async Task ProcessJobSeekerEffortChange(JobseekerEffort jobseekerEffort)
        {
            if (jobseekerEffort != null && (((IsPBAS && PBASJobSearchEffort.JobseekerEffort != jobseekerEffort)
                                            || (!IsPBAS && JobSearchEffort.JobseekerEffort != jobseekerEffort))))
            {
                Log.Verbose($"PageVM.ProcessJobSearchEffortChange: Selected period from {jobseekerEffort.StartDate:dd MMM yyyy} to {jobseekerEffort.EndDate:dd MMM yyyy}");
                // While HasLoaded is false the caller, Init, owns the progress indicator.
                if (HasLoaded)
                {
                    _messageService.ShowProgress("Loading");
                }

                // PbasView is set first, so HistoricView is updated before the panels are filled.
                PbasView = jobseekerEffort.IsPbasPeriod;

                if (PbasView)
                {
                    // For points periods, the panel and the activation task list get the period,
                    // the current ReEngagement and whether the period is not current; the task
                    // list also gets whether the period still has a point requirement.
                    await PBASJobSearchEffort.SetPBASJobSearchEffort(jobseekerEffort, ReEngagement, !jobseekerEffort.IsCurrentApplicationPeriod);
                    await PBASActivationTasks.AssignActivationTaskDetails(jobseekerEffort.ActivationTasksDetails, !jobseekerEffort.IsCurrentApplicationPeriod, string.IsNullOrWhiteSpace(jobseekerEffort.NoLongerRequiredText));
                }
                else
                {
                    JobSearchEffort.SetJobSearchEffort(jobseekerEffort, ReEngagement, !jobseekerEffort.IsCurrentApplicationPeriod);
                    // Reads back the effort just stored on the panel by SetJobSearchEffort.
                    JobEffortOptions.IsCurrentApplicationPeriod = JobSearchEffort.JobseekerEffort.IsCurrentApplicationPeriod;
                    // Evidence upload is allowed only for the Private profile type.
                    JobEffortOptions.CanUploadEvidence = MiveliaAuthenticationController.JobSeekerProfile == JobSeekerProfileType.Private;
                    HasDiversificationSurvey = JobSearchEffort.JobseekerEffort.HasCurrentDiversificationRequirement;

                    // Application history is fetched for the period's start and end dates; a null
                    // result becomes an empty list, so ProcessJobEffortData can enumerate it.
                    var applicationHistories = await _jobApplicationService.GetApplicationHistoryList(JobSearchEffort.JobseekerEffort.StartDate, JobSearchEffort.JobseekerEffort.EndDate);
                    JobApplications.IsCurrentPeriod = jobseekerEffort.IsCurrentApplicationPeriod;
                    JobApplications.AllApplicationHistories = applicationHistories?.ToList() ?? new List<ApplicationHistory>();
                }

                OnPropertyChanged(nameof(IsCurrentPeriodSelected));

                // The summary is rebuilt after the panel data is in place, because it reads
                // JobSearchEffort and JobApplications.
                ProcessJobEffortData();

                if (HasLoaded)
                {
                    _messageService.HideProgress();
                }
            }
        }

        /// <summary>
        /// Evicts the JobSeekerEffortAndHistory cache classification, passing LoggingOut as the
        /// eviction reason.
        /// </summary>
        public void ClearCache()
        {
            Log.Verbose($"JobSearchVM.ClearCache: Clearing stored data.");
            _cacheProvider.ClearCache(CacheClassification.JobSeekerEffortAndHistory, CacheEvictionReason.LoggingOut);
        }

        /// <summary>
        /// Builds the period picker with up to two groups, points periods first, and pushes it as
        /// an animated popup. Each item carries only the EffortDates text, which the
        /// GenericPicker.OnSelectedItem handler matches back. With no efforts the popup opens with
        /// no groups.
        /// </summary>
        public async Task LoadEffortsOnPicker()
        {
            var tmpModel = new GenericPickerModel
            {
                PickerGroupsList = new List<GenericPickerGroup>(),
                Reason = _reasonForPicker,
                PickerTitle = "Select a period"
            };

            if (JobSeekerEfforts?.Any() == true)
            {
                if (JobSeekerEfforts.Any(effort => effort.IsPbasPeriod))
                {
                    tmpModel.PickerGroupsList.Add(new GenericPickerGroup(_periodGroupTitle, JobSeekerEfforts.Where(effort => effort.IsPbasPeriod).Select(effort => new PickerItem { ItemContent = effort.EffortDates }).ToList()));
                }

                if (JobSeekerEfforts.Any(effort => !effort.IsPbasPeriod))
                {
                    tmpModel.PickerGroupsList.Add(new GenericPickerGroup(_jseGroupTitle, JobSeekerEfforts.Where(effort => !effort.IsPbasPeriod).Select(effort => new PickerItem { ItemContent = effort.EffortDates }).ToList()));
                }
            }

            var tmpPage = new GenericPicker();
            tmpPage.VM.GenericPickerModel = tmpModel;
            await PopupNavigation.Instance.PushAsync(tmpPage, true);
        }

        /// <summary>
        /// The log line reports IsBusyRefreshing, but the fetch runs in either case; the flag is
        /// cleared afterwards and the event is tracked under the JobSearchEffort screen.
        /// </summary>
        private async Task PullToRefresh()
        {
            Log.Verbose($"PageVM.PullToRefresh: User initiated pull to refresh on jobsearch effort, {(IsBusyRefreshing ? "ignoring, already processing an update" : "performing refresh")}");

            _messageService.ShowProgress("Loading");
            _trackService.TrackEvent("Pull to refresh", new Dictionary<string, string> { { "screen", "JobSearchEffort" } });
            await FetchEfforts();
            IsBusyRefreshing = false;

            _messageService.HideProgress();
        }

        /// <summary>
        /// Refreshes only the selected period from the server and puts the fresh copy into
        /// JobSeekerEfforts, optionally moving the user on to the current period. The nullable
        /// flags stay null until their step is reached, and line holds a progress marker advanced
        /// at each step, so the error log shows how far the method got.
        /// </summary>
        private async Task ReFetchAndUpdateJobSearchEffort()
        {
            var hasSelectedJSE = SelectedJobSeekerEffort != null;
            bool? hasPointsEffort = null;
            bool? hasJobSeekerEfforts = null;
            bool? hasNewEffortFromServer = null;
            bool? hasCurrentEffort = null;
            bool? hasIndexToReplace = null;
            bool hasHistory = false;
            var line = 914;

            try
            {
                // Without a selected period nothing is fetched and no progress is shown.
                if (SelectedJobSeekerEffort != null)
                {
                    _messageService.ShowProgress("Loading");
                    // The local copy keeps the original selection stable across the awaits below,
                    // even if SelectedJobSeekerEffort changes meanwhile.
                    var selectedJobSeekerEffort = SelectedJobSeekerEffort;

                    line = 920;

                    if (MiveliaAuthenticationController.JobSeekerProfile == JobSeekerProfileType.Private)
                    {
                        ReEngagement = await _jobApplicationService.GetReEngagement(true);
                    }

                    line = 925;

                    // hasHistory needs both kinds of period in the current list. For example, two
                    // points periods and one job search period give true; points periods alone
                    // give false.
                    var hasEfforts = JobSeekerEfforts?.Any(j => j?.IsPbasPeriod ?? false) ?? false;
                    var hasHistoricEfforts = JobSeekerEfforts?.Any(j => j?.IsPbasPeriod == false) ?? false;

                    hasHistory = hasEfforts && hasHistoricEfforts;

                    line = 927;

                    JobseekerEffort newEffortFromServer;
                    JobseekerEffort currentEffort;
                    if (IsPBAS)
                    {
                        line = 932;
                        var pointsEfforts = await _pointsService.GetPointsEfforts();

                        line = 935;

                        // The server's period is matched to the selection by StartDate.
                        var pointsEffort = pointsEfforts?.FirstOrDefault(a => a?.StartDate.Equals(selectedJobSeekerEffort.StartDate) == true);

                        line = 937;

                        hasPointsEffort = pointsEffort != null;

                        newEffortFromServer = pointsEffort?.ToJobseekerEffort(hasHistory);
                        hasNewEffortFromServer = newEffortFromServer != null;

                        line = 941;

                        // currentEffort is the fresh selected period when that period is current,
                        // otherwise whichever server period is current, or null if there is none.
                        currentEffort = newEffortFromServer?.IsCurrentApplicationPeriod != true
                            ? pointsEfforts?.FirstOrDefault(p => p?.IsCurrentApplicationPeriod == true)?.ToJobseekerEffort(hasHistory)
                            : newEffortFromServer;

                        hasCurrentEffort = currentEffort != null;

                        // The banner is rebuilt for the fresh period, which shows one only when
                        // that period is current; PBASPointsValue.Model is cleared here as well.
                        InformationBanner.GenericBanner = await GetInformationBanner(newEffortFromServer);
                        PBASPointsValue.Model = null;

                        line = 946;

                        // Available activation tasks are reloaded only when the selected period is
                        // current, and the old list is kept when the service returns none.
                        if (pointsEffort?.IsCurrentApplicationPeriod == true)
                        {
                            line = 950;
                            var pointsTypes = await _pointsService.GetAvailableActivationTasks(pointsEffort.PointPeriodId);

                            if (pointsTypes != null && pointsTypes.Any())
                            {
                                line = 954;
                                PBASReportPoints.PointsTypes = new ObservableCollection<Portable.Models.JobSearchEffort.TaskPointValue>(pointsTypes);

                                line = 956;
                            }
                        }
                    }
                    else
                    {
                        line = 962;
                        var tmpJobsearchEfforts = await _jobEffortService.GetJobsearchEfforts();

                        line = 964;

                        newEffortFromServer = tmpJobsearchEfforts?.FirstOrDefault(a => a?.StartDate.Equals(selectedJobSeekerEffort.StartDate) == true)?.ToJobseekerEffort(hasHistory);
                        hasNewEffortFromServer = newEffortFromServer != null;

                        line = 967;

                        currentEffort = newEffortFromServer?.IsCurrentApplicationPeriod != true
                            ? tmpJobsearchEfforts?.FirstOrDefault(j => j?.IsCurrentApplicationPeriod == true)?.ToJobseekerEffort(hasHistory)
                            : newEffortFromServer;

                        hasCurrentEffort = currentEffort != null;

                        line = 970;
                    }

                    // Records whether a list existed before replacement, for the error log.
                    hasJobSeekerEfforts = JobSeekerEfforts != null;
                    if (newEffortFromServer != null && JobSeekerEfforts != null)
                    {
                        var effortForReplacement = newEffortFromServer;

                        line = 976;
                        // Offers to move on when the selected period was current with its previous
                        // period open, the server now reports it as not current, it still has a
                        // point requirement and there is no re-engagement requirement. Accepting
                        // appends the current period and makes it the new selection.
                        if (currentEffort != null && selectedJobSeekerEffort.PreviousPeriodOpen && selectedJobSeekerEffort.IsCurrentApplicationPeriod
                            && !newEffortFromServer.IsCurrentApplicationPeriod && string.IsNullOrEmpty(newEffortFromServer.NoLongerRequiredText)
                            && !(ReEngagement?.HasCurrentReengagementRequirement ?? false))
                        {
                            line = 985;
                            if (await _messageService.DisplayAlertMessageDialogForResult("What's next?", $"You have met the required number of points for the {selectedJobSeekerEffort.StartDate:dd MMM yyyy}-{selectedJobSeekerEffort.EndDate:dd MMM yyyy} reporting period\r\n    Start reporting points to the {currentEffort.StartDate:dd MMM yyyy}-{currentEffort.EndDate:dd MMM yyyy} reporting period", "Open new period", "Close", true))
                            {
                                effortForReplacement = currentEffort;
                                JobSeekerEfforts.Add(currentEffort);
                            }
                        }

                        line = 1000;
                        // The entry to replace is found by its EffortDates text. With no match
                        // FirstOrDefault gives null and IndexOf normally gives -1, so the list is
                        // left alone and no reload happens.
                        var indexToReplace = JobSeekerEfforts.IndexOf(JobSeekerEfforts.FirstOrDefault(a => a?.EffortDates.Equals(selectedJobSeekerEffort.EffortDates) == true));

                        line = 1002;
                        hasIndexToReplace = indexToReplace > -1;

                        if (indexToReplace != -1)
                        {
                            Log.Verbose($"PageVM.ReFetchAndUpdateJobSearchEffort: Replacing current selected JobSeekerEffort with new copy from server had {selectedJobSeekerEffort.EffortAppliedFor} now {effortForReplacement.EffortAppliedFor}");

                            // The slot always receives the fresh copy of the selected period,
                            // while the selection may move to the appended current period.
                            // ProcessJobSeekerEffortChange then reloads, because the selected
                            // object is new.
                            JobSeekerEfforts[indexToReplace] = newEffortFromServer;
                            SelectedJobSeekerEffort = effortForReplacement;
                            await ProcessJobSeekerEffortChange(SelectedJobSeekerEffort);

                            line = 1010;
                        }
                    }

                    _messageService.HideProgress();
                }
            }
            catch (NullReferenceException re)
            {
                // Only NullReferenceException is caught. The message records the attempt, the
                // progress marker and every step flag. The first failure retries the whole method
                // once; a second failure just hides the progress indicator.
                var tmpErrString = $"PageVM.ReFetchAndUpdateJobSearchEffort: {(_dodgyJSEFetchRetry ? "Second" : "First")} try, Line:{line}, IsPBAS:{IsPBAS}, hasSelectedJSE:{hasSelectedJSE}, hasPointsEffort:{hasPointsEffort}, hasJobSeekerEfforts:{hasJobSeekerEfforts}, hasHistory:{hasHistory}, hasNewEffortFromServer:{hasNewEffortFromServer}, hasCurrentEffort:{hasCurrentEffort}, hasIndexToReplace:{hasIndexToReplace}, Message:{re.Message}";
                Log.Error(new Exception(tmpErrString, re), tmpErrString);

                if (!_dodgyJSEFetchRetry)
                {
                    _dodgyJSEFetchRetry = true;
                    await ReFetchAndUpdateJobSearchEffort();
                }
                else
                {
                    _messageService.HideProgress();
                }
            }
        }

        /// <summary>
        /// Reloads every period from the server, rebuilds JobSeekerEfforts, restores the selection
        /// where possible and loads the selected period into its panel.
        /// </summary>
        private async Task FetchEfforts()
        {
            var previousSelection = SelectedJobSeekerEffort;
            // Clearing the selection first means the restore step below always picks from the
            // newly built objects.
            SelectedJobSeekerEffort = null;

            if (MiveliaAuthenticationController.JobSeekerProfile == JobSeekerProfileType.Private)
            {
                // Re-engagement data is fetched only for the Private profile type; otherwise
                // ReEngagement keeps its previous value.
                ReEngagement = await _jobApplicationService.GetReEngagement(true);
            }

            if (IsPBAS)
            {
                // Points periods come first in the combined list, followed by the older job search
                // periods. hasHistory is true when any job search periods exist, so 2 points
                // periods and 3 job search periods give five entries, all built with hasHistory
                // true.
                var pointsResponse = await _pointsService.GetJobSeeekerEffortsWithHistory();
                var currentPointsEffort = pointsResponse?.PointsEfforts?.FirstOrDefault(a => a.IsCurrentApplicationPeriod);
                var hasHistory = pointsResponse?.JobSearchEfforts?.Any() == true;

                var tmpPointsEfforts = pointsResponse?.PointsEfforts?.Select(a => a.ToJobseekerEffort(hasHistory)).ToList() ?? new List<JobseekerEffort>();
                tmpPointsEfforts.AddRange(pointsResponse?.JobSearchEfforts?.Select(a => a.ToJobseekerEffort(hasHistory)) ?? new List<JobseekerEffort>());

                JobSeekerEfforts = new ObservableCollection<JobseekerEffort>(tmpPointsEfforts);

                // The banner is built from the first current period in the combined list, if any.
                InformationBanner.GenericBanner = await GetInformationBanner(JobSeekerEfforts.FirstOrDefault(j => j.IsCurrentApplicationPeriod));

                // Activation task types come from the current points period; an empty or null
                // answer keeps the previous list.
                if (currentPointsEffort != null)
                {
                    var pointsTypes = await _pointsService.GetAvailableActivationTasks(currentPointsEffort.PointPeriodId);

                    if (pointsTypes != null && pointsTypes.Any())
                    {
                        PBASReportPoints.PointsTypes = new ObservableCollection<Portable.Models.JobSearchEffort.TaskPointValue>(pointsTypes);
                    }
                }
            }
            else
            {
                // For non-points users the order is reversed: job search periods first, then
                // points periods, with hasHistory taken from the points periods.
                var jobEffortResponse = await _jobEffortService.GetJobSeekerEffortsWithHistory();
                var hasHistory = jobEffortResponse?.PointsEfforts?.Any() == true;

                var tmpJSEfforts = jobEffortResponse?.JobSearchEfforts?.Select(a => a.ToJobseekerEffort(hasHistory)).ToList() ?? new List<JobseekerEffort>();
                tmpJSEfforts.AddRange(jobEffortResponse?.PointsEfforts?.Select(a => a.ToJobseekerEffort(hasHistory)) ?? new List<JobseekerEffort>());

                JobSeekerEfforts = new ObservableCollection<JobseekerEffort>(tmpJSEfforts);

                // The no-target text is fetched only while NoTargetText is still empty.
                if (string.IsNullOrEmpty(NoTargetText))
                {
                    NoTargetText = await GetNoJobSearchTargetText();
                }
            }

            if (previousSelection != null)
            {
                // The previous selection is restored by the calendar date of StartDate, ignoring
                // the time. Failing that, the current period is chosen. With neither, the
                // selection stays null and the call below does nothing.
                SelectedJobSeekerEffort = JobSeekerEfforts.FirstOrDefault(a => a.StartDate.Date.Equals(previousSelection.StartDate.Date));
            }

            if (JobSeekerEfforts != null && SelectedJobSeekerEffort == null)
            {
                SelectedJobSeekerEffort = JobSeekerEfforts.FirstOrDefault(a => a.IsCurrentApplicationPeriod);
            }

            await ProcessJobSeekerEffortChange(SelectedJobSeekerEffort);
        }

        /// <summary>
        /// Rebuilds the summary card and the text flags for the non-points panel; it does nothing
        /// while that panel has no effort. Summary lines accumulate across the provider section and
        /// the re-engagement section, and each later section overwrites Summary.Heading, so the
        /// last heading set applies to all collected lines.
        /// </summary>
        private void ProcessJobEffortData()
        {
            if (JobSearchEffort.JobseekerEffort != null)
            {
                var tmpSummaries = new List<string>();
                // Counts re-engagement jobs the job seeker has reported that are not yet listed
                // against the requirement; the count is added to ReengagementMet in the final
                // summary.
                var waitingForBusAdjustment = 0;

                HasNoTargetText = false;
                if (JobSearchEffort.JobseekerEffort.IsCurrentApplicationPeriod)
                {
                    HasDiversificationSurvey = JobSearchEffort.JobseekerEffort.HasCurrentDiversificationRequirement;
                }

                if (JobApplications.AllApplicationHistories?.Any() == true)
                {
                    var providerCount = 0;
                    var providerUnsatisfactoryCount = 0;
                    var historicProviderCount = 0;

                    // Only PROVIDER entries count. Entries tied to a re-engagement requirement
                    // feed providerCount and providerUnsatisfactoryCount; all others feed
                    // historicProviderCount. For example, one entry with id 5, 2 jobs and 1
                    // unsatisfactory, and one with no id and 3 jobs, give 2, 1 and 3.
                    foreach (var applicationHistory in JobApplications.AllApplicationHistories)
                    {
                        if (applicationHistory.ApplicationMethod.Equals("PROVIDER"))
                        {
                            if (applicationHistory.ReEngagementRequirementId.HasValue && applicationHistory.ReEngagementRequirementId > 0)
                            {
                                providerCount += applicationHistory.NoOfProviderAddedJobs;
                                providerUnsatisfactoryCount += applicationHistory.UnsatisfactoryJobCount;
                            }
                            else
                            {
                                historicProviderCount += applicationHistory.NoOfProviderAddedJobs;
                            }
                        }
                    }

                    // The provider section appears when provider jobs outside re-engagement exist
                    // or the period has unacceptable jobs; each count is written out in words.
                    if (historicProviderCount > 0 || JobSearchEffort.JobseekerEffort.UnacceptableJobs > 0)
                    {
                        Summary.Heading = "Provider entered application count adjustments";

                        if (historicProviderCount > 0 || JobSearchEffort.JobseekerEffort.UnacceptableJobs > 0)
                        {
                            if (historicProviderCount > 0)
                            {
                                tmpSummaries.Add($"Job applications added by your provider: {StringHelper.ConvertNumberToWords(historicProviderCount, true)}");
                            }

                            if (JobSearchEffort.JobseekerEffort.UnacceptableJobs > 0)
                            {
                                tmpSummaries.Add($"Job applications marked unsatisfactory by your provider: {StringHelper.ConvertNumberToWords(JobSearchEffort.JobseekerEffort.UnacceptableJobs, true)}");
                            }
                        }

                        ShowSummary = true;
                    }
                    else
                    {
                        ShowSummary = false;
                    }

                    if (ReEngagement?.HasCurrentReengagementRequirement ?? false)
                    {
                        // Takes the first requirement of type JSE in the re-engagement series.
                        var currentJobSearchRequirement = ReEngagement.ReEngagementRequirementSeries?.ReEngagementRequirements
                                                              ?.FirstOrDefault(c => c.ReEngagementType == "JSE")?.JobSearchRequirementReEngagement;

                        // Example: two unlisted re-engagement histories, one UPLO with
                        // NumberOfJobs 4 and one using another method, add 4 + 1 = 5. A UPLO entry
                        // with null NumberOfJobs adds 0.
                        if (currentJobSearchRequirement?.JobSearchReEngagementEfforts?.Any() == true)
                        {
                            if (JobApplications.AllApplicationHistories?.Any() == true)
                            {
                                JobApplications.AllApplicationHistories.Where(a => a.ReEngagementRequirementId > 0).ToList().ForEach(b =>
                                {
                                    if (!currentJobSearchRequirement.JobSearchReEngagementEfforts.Any(d => d.ApplicationEmailHistoryId == b.ApplicationID))
                                    {
                                        waitingForBusAdjustment += b.ApplicationMethod == "UPLO" ? b.NumberOfJobs ?? 0 : 1;
                                    }
                                });
                            }
                        }
                        else if (JobApplications.AllApplicationHistories?.Any() == true)
                        {
                            // With no listed re-engagement efforts, every re-engagement history
                            // counts as waiting.
                            JobApplications.AllApplicationHistories.Where(a => a.ReEngagementRequirementId > 0).ToList().ForEach(b =>
                            {
                                waitingForBusAdjustment += b.ApplicationMethod == "UPLO" ? b.NumberOfJobs ?? 0 : 1;
                            });
                        }

                        // Provider jobs on the re-engagement requirement replace the heading. If
                        // there are none, ShowSummary is turned off here, but the re-engagement
                        // block at the end turns it back on under the same condition.
                        if (providerCount > 0 || providerUnsatisfactoryCount > 0)
                        {
                            Summary.Heading = "Provider added jobs to Re-engagement Requirement";
                            if (providerCount > 0)
                            {
                                tmpSummaries.Add($"Number of jobs reported: {StringHelper.ConvertNumberToWords(providerCount, true)}");
                            }

                            if (providerUnsatisfactoryCount > 0)
                            {
                                tmpSummaries.Add($"{StringHelper.ConvertNumberToWords(providerUnsatisfactoryCount, true)} job{(providerUnsatisfactoryCount > 1 ? "s" : string.Empty)} deemed to be unsatisfactory");
                            }

                            ShowSummary = true;
                        }
                        else
                        {
                            ShowSummary = false;
                        }
                    }
                    else if (JobSearchEffort.JobseekerEffort.IsCurrentApplicationPeriod)
                    {
                        HasDiversificationSurvey = JobSearchEffort.JobseekerEffort.HasCurrentDiversificationRequirement;
                        if (JobSearchEffort.JobseekerEffort.EffortTarget <= 0)
                        {
                            HasNoTargetText = true;
                        }
                    }
                }
                else if (JobSearchEffort.JobseekerEffort.IsCurrentApplicationPeriod && JobSearchEffort.JobseekerEffort.EffortTarget == 0)
                {
                    HasNoTargetText = true;
                }

                // Final re-engagement lines: the jobs left, taken from ReengagementTarget, and the
                // met count including waiting jobs. For example, ReengagementMet 3 plus 5 waiting
                // against a requirement of 10 reports 8 of 10.
                if (ReEngagement?.HasCurrentReengagementRequirement ?? false)
                {
                    HasReengagementText = true;
                    Summary.Heading = "Re-engagement Requirement";
                    tmpSummaries.Add($"{StringHelper.ConvertNumberToWords(ReEngagement.ReengagementTarget, false)} job{(ReEngagement.ReengagementTarget > 1 ? "s" : string.Empty)} left");
                    tmpSummaries.Add($"{StringHelper.ConvertNumberToWords(ReEngagement.ReengagementMet + waitingForBusAdjustment, false)} out of {StringHelper.ConvertNumberToWords(ReEngagement.ReengagementRequirement, true)} jobs added");
                    ShowSummary = true;
                }

                // The summaries are replaced with a new collection on each run.
                Summary.Summaries = new ObservableCollection<string>(tmpSummaries);
            }
        }

        /// <summary>
        /// The nine form overlays; ShowView and HideView map each one to its Show flag.
        /// </summary>
        private enum View
        {
            ExternalJobForm, UploadEvidenceForm, EditableUploadEvidenceForm, PBASCareerProfileForm, PBASJobInterview, PBASCommencedJob, PBASPaidWorkReport, PBASVolunteerWork, PBASAdHoc
        }

        /// <summary>
        /// Assigns every overlay flag, so the chosen form is the only one visible; the summary and
        /// banner flags are not touched.
        /// </summary>
        private void ShowView(View view)
        {
            ShowEvidenceUpload = view == View.EditableUploadEvidenceForm;
            ShowEvidenceDisplay = view == View.UploadEvidenceForm;
            ShowExternalJob = view == View.ExternalJobForm;
            ShowPBASCareerProfile = view == View.PBASCareerProfileForm;
            ShowPBASJobInterview = view == View.PBASJobInterview;
            ShowPBASCommencedJob = view == View.PBASCommencedJob;
            ShowPBASPaidWorkReport = view == View.PBASPaidWorkReport;
            ShowPBASVolunteerWork = view == View.PBASVolunteerWork;
            ShowPBASAdHoc = view == View.PBASAdHoc;
        }

        /// <summary>
        /// Clears only the chosen form's flag, leaving other overlays as they are, and ends with
        /// PBASPointsValue.Model null.
        /// </summary>
        private void HideView(View view)
        {
            if (IsPBAS)
            {
                PBASPointsValue.Model = null;
            }

            switch (view)
            {
                case View.EditableUploadEvidenceForm:
                    ShowEvidenceUpload = false;
                    break;
                case View.UploadEvidenceForm:
                    ShowEvidenceDisplay = false;
                    break;
                case View.ExternalJobForm:
                    ShowExternalJob = false;
                    break;
                case View.PBASCareerProfileForm:
                    ShowPBASCareerProfile = false;
                    break;
                case View.PBASJobInterview:
                    ShowPBASJobInterview = false;
                    break;
                case View.PBASCommencedJob:
                    ShowPBASCommencedJob = false;
                    break;
                case View.PBASPaidWorkReport:
                    ShowPBASPaidWorkReport = false;
                    break;
                case View.PBASVolunteerWork:
                    ShowPBASVolunteerWork = false;
                    break;
                case View.PBASAdHoc:
                    ShowPBASAdHoc = false;
                    break;
            }

            PBASPointsValue.Model = null;
        }

        /// <summary>
        /// Turns off all nine overlay flags at once, as after the AT-001 refetch.
        /// </summary>
        public void HideAllViews()
        {
            ShowEvidenceUpload = ShowEvidenceDisplay = ShowExternalJob = ShowPBASCareerProfile = ShowPBASJobInterview = ShowPBASCommencedJob = ShowPBASPaidWorkReport = ShowPBASVolunteerWork = ShowPBASAdHoc = false;
        }

        /// <summary>
        /// Returns the no-target text, with phone numbers turned into links. Only the Private
        /// profile type gets text; for others the empty string is converted. Entries from the
        /// JobSearchEffortTemplates list are looked up by code. An empty list falls back to the
        /// built-in message, while a non-empty list that lacks the code yields an empty string.
        /// </summary>
        private async Task<string> GetNoJobSearchTargetText()
        {
            var tmpText = string.Empty;

            if (MiveliaAuthenticationController.JobSeekerProfile == JobSeekerProfileType.Private)
            {
                var tmpResp = await _cmsService.GetPublishedList("JobSearchEffortTemplates");
                if (tmpResp?.Any() == true)
                {
                    var cmsKey = "NoJobSearchRequirmentText";
                    // If they are a trial we need to show a different message on Job Search Effort
                    _digitalJobSeekerInfo ??= await _jobSeekerService.GetDigitalJobSeekerInfo(true);
                    // A digital-type job seeker who is not with a provider gets the trial key
                    // instead.
                    if (_digitalJobSeekerInfo != null && _digitalJobSeekerInfo.DigitalType.IsDigitalType() && !_digitalJobSeekerInfo.IsDigitalWithProvider)
                    {
                        cmsKey = "TrialNoJobSearchRequirmentText";
                    }

                    tmpText = tmpResp?.FirstOrDefault(a => !string.IsNullOrEmpty(a.Code) && a.Code.Equals(cmsKey))?.Value ?? string.Empty;
                }
                else
                {
                    tmpText = "You do not have a requirement to report any Job Search efforts this month. If you do not think this is correct, please contact your Provider immediately to discuss. If you have any questions about your Job Search requirement, such as when you will need to next report efforts, please contact your Provider.";
                }
            }
            // The conversion runs on every path, including the empty text.
            return Utilities.ConvertHtmlToPhoneNumberLinks(tmpText);
        }

        /// <summary>
        /// Builds a non-dismissable banner only for a current period flagged with HasPointsBanner,
        /// fetching its title and description by the period's banner type. MessageType picks an
        /// icon glyph and colours; other message types leave those unset. ShowInformationBanner is
        /// set to whether a banner was built, so callers only need to assign the result.
        /// </summary>
        private async Task<GenericBanner> GetInformationBanner(JobseekerEffort jobseekerEffort)
        {
            GenericBanner tmpBanner = null;
            if (jobseekerEffort?.IsCurrentApplicationPeriod == true && jobseekerEffort.HasPointsBanner)
            {
                var tmpInfoBanner = await _pointsService.GetInformationBanner(jobseekerEffort.PointsInformationBannerType);
                if (tmpInfoBanner != null)
                {
                    tmpBanner = new GenericBanner
                    {
                        BannerTitle = tmpInfoBanner.Title, 
                        BannerDescription = tmpInfoBanner.Description, 
                        IsDismissable = false
                    };

                    switch (tmpInfoBanner.MessageType)
                    {
                        case MessageType.Alert:
                            tmpBanner.Icon = "\uF071";
                            tmpBanner.IconColorHex = tmpBanner.DescriptionTextColorHex = "#B94A01";
                            tmpBanner.BackgroundColorHex = "#F9F0DF";
                            break;
                        case MessageType.Critical:
                            tmpBanner.Icon = "\uF05D";
                            tmpBanner.IconColorHex = tmpBanner.DescriptionTextColorHex = "#0C5006";
                            tmpBanner.BackgroundColorHex = "#88CA6B";
                            break;
                        case MessageType.FYI:
                            tmpBanner.Icon = "\uF05A";
                            tmpBanner.IconColorHex = tmpBanner.DescriptionTextColorHex = "#003A83";
                            tmpBanner.BackgroundColorHex = "#F9F0DF";
                            break;
                    }
                }
            }

            ShowInformationBanner = tmpBanner != null;
            return tmpBanner;
        }
    }
}
