/*
 * View model for a screen where a job seeker accepts a declaration for an ad hoc task and saves it
 * as an activation task. Init loads the declaration HTML from a CMS published list, passing an
 * inline declaration as the last argument. The accept toggle drives both the save command's
 * can-execute check and a second check inside the save method. A successful save updates the
 * dashboard cache mode and sends messages to refresh jobs and close the screen; cancel sends only
 * the close message. On iOS, HTML strings get a device viewport meta tag, and design mode fills
 * every property with random sample data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using Xamarin.Forms;
using static Employment.Mobile.Base.Portable.Helpers.Utilities;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASAdHocVM : BaseViewModel
    {
        private bool _isInsert;
        private bool _isEditable;
        private string _adHocTaskTitle;
        private string _adHocTaskDescription;
        private string _declarationText;
        private string _unitType;
        private bool _assignedAdHocTaskThisPeriod;
        private bool _acceptedDeclaration;
        private string _createdByUser;
        private string _nLRZeroPointExplanation;
        private bool _assignedToReEngagement;

        /// <summary>
        /// Both services are resolved from the factory on every access rather than being stored in
        /// fields.
        /// </summary>
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IPointsService _pointsService => ServiceFactory
            .Resolve<IPointsService>();

        /// <summary>
        /// Each getter returns a new Command instance, so bindings get a fresh object whenever they
        /// read the property.
        /// </summary>
        public ICommand Touch_ToggleAcceptDeclaration => new Command(() => { AcceptedDeclaration = !AcceptedDeclaration; });
        /// <summary>
        /// The can-execute delegate reads AcceptedDeclaration when it is evaluated, so it reflects
        /// acceptance at that moment.
        /// </summary>
        public ICommand Touch_SaveAdHocDeclaration => new Command(async () => await OnSubmittedActivationTask(), () => AcceptedDeclaration);
        public ICommand Touch_CancelAdHocDeclaration => new Command(() => MessagingCenter.Send("GenericStringSource",
            "JobSearchEffort.ClosePBASAdHoc"));
        public string TaskType { get; set; }

        /// <summary>
        /// Derived text, for example title "Volunteering" with UnitType "PerPeriod" gives "...You
        /// can only add Volunteering once per reporting period."; with a null or other UnitType the
        /// sentence ends after "once". On iOS the viewport tag is prefixed so it renders as HTML.
        /// </summary>
        public string AlreadyHavePoints =>
(Device.RuntimePlatform == Device.iOS
? HtmlHelper.DeviceViewportMetaTag
: string.Empty) + $"You have already reported points for this task. You can only add {AdHocTaskTitle} once" +
            ((UnitType?.Equals("PerPeriod") ?? false) ? " per reporting period" : string.Empty) +
                        ".";
        public bool IsInsert { get { return _isInsert; } set { SetProperty(ref _isInsert, value); } }
        public bool IsEditable { get { return _isEditable; } set { SetProperty(ref _isEditable, value); } }
        /// <summary>
        /// AlreadyHavePoints depends on this value, so its change is raised only when SetProperty
        /// reports an actual change.
        /// </summary>
        public string AdHocTaskTitle { get { return _adHocTaskTitle; } set { if (SetProperty(ref _adHocTaskTitle, value)) OnPropertyChanged(nameof(AlreadyHavePoints)); } }
        public string AdHocTaskDescription { get { return _adHocTaskDescription; } set { SetProperty(ref _adHocTaskDescription, value); } }
        public string DeclarationText
        {
            get { return _declarationText; }
            set
            {
                // On iOS, a value without the viewport tag is rewritten and passed back through
                // this setter. The second pass stores it only if the injected result satisfies
                // HasDeviceViewPortMetaTag; otherwise the setter would keep recursing.
                if (Device.RuntimePlatform == Device.iOS &&
                    !HtmlHelper.HasDeviceViewPortMetaTag(value))
                {
                    DeclarationText = HtmlHelper.InjectDeviceViewPortSimple(value,
                        addViewport: true);
                }
                else
                {
                    SetProperty(ref _declarationText, value);
                }
            }
        }
        /// <summary>
        /// UnitType also feeds the "per reporting period" suffix of AlreadyHavePoints, hence the
        /// extra notification.
        /// </summary>
        public string UnitType { get { return _unitType; } set { if (SetProperty(ref _unitType, value)) OnPropertyChanged(nameof(AlreadyHavePoints)); } }
        public bool AssignedAdHocTaskThisPeriod { get { return _assignedAdHocTaskThisPeriod; } set { SetProperty(ref _assignedAdHocTaskThisPeriod, value); } }
        public bool AcceptedDeclaration { get { return _acceptedDeclaration; } set { SetProperty(ref _acceptedDeclaration, value); } }
        public string CreatedByUser { get { return _createdByUser; } set { SetProperty(ref _createdByUser, value); } }
        public string NLRZeroPointExplanation { get { return _nLRZeroPointExplanation; } set { SetProperty(ref _nLRZeroPointExplanation, value); } }
        public bool AssignedToReEngagement { get { return _assignedToReEngagement; } set { SetProperty(ref _assignedToReEngagement, value); } }

        public PBASAdHocVM()
        {
            // Sample values apply only in the designer; at runtime every field keeps its default
            // until set by the caller or Init.
            if (DesignMode.IsDesignModeEnabled)
            {
                CreatedByUser = RandomBool() ? $"Added by {GenerateWords(1)}" : string.Empty;
                AcceptedDeclaration = RandomBool();
                IsEditable = RandomBool();
                IsInsert = RandomBool();
                AssignedToReEngagement = RandomBool();
                AdHocTaskTitle = RandomWords(2, 5);
                AdHocTaskDescription = GenerateHtml();
                DeclarationText = GenerateHtml();
                AssignedAdHocTaskThisPeriod = RandomBool();
                // A random unit type is chosen only when the task is marked as assigned this
                // period; otherwise UnitType is empty, which leaves AlreadyHavePoints without a
                // suffix.
                UnitType = AssignedAdHocTaskThisPeriod ? RandomEntryFromList(
                    new List<string>
                    {
                        "PerEach",
                        "PerPeriod",
                        "PerType"
                    })
                    : string.Empty;
            }
        }

        public override async Task Init()
        {
            // PageLoaded stays false while the CMS call is awaited and is set true after
            // DeclarationText is assigned.
            PageLoaded = false;
            DeclarationText = await _cmsService.GetValueFromPublishedListWithOverride(
                "PbasTemplates",
                "AdhocJobSeekerDeclaration",
                "\r\nI declare that:\r\n<ul>\r\n    <li>I participated fully in the task for which I am reporting points.</li>\r\n    <li>I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.</li>\r\n    <li>If I am connected with an employment services provider I understand that this information will be shared with them to determine whether I have met my mutal obligation requirements.</li>\r\n</ul>\r\n");
            PageLoaded = true;
        }

        private async Task OnSubmittedActivationTask()
        {
            // Rechecks acceptance because the method runs from the command's execute path, which
            // does not itself enforce the can-execute check.
            if (AcceptedDeclaration)
            {
                _messageService.ShowProgress("Saving");
                Log.Verbose($"{nameof(PBASAdHocVM)}.{nameof(OnSubmittedActivationTask)}: saving");
                // The task type is fixed to "AdHocDeclaration"; TaskType, set by the caller, links
                // the record to the specific task.
                var creationSuccess = await _pointsService
                    .CreateActivationTask(new ActivationTask
                    {
                        ActivationTaskType = "AdHocDeclaration",
                        ActivationTaskLinkType = TaskType
                    });
                if (creationSuccess)
                {
                    _messageService.HideProgress();
                    // The dashboard cache mode is set before the messages are sent, so receivers
                    // of JobsChanged and ClosePBASAdHoc can read the NavigateBack setting.
                    _jobSeekerService.DashboardCacheUpdateFor = Portable.Models.DashboardItems.DashboardCacheUpdateFor.NavigateBack;
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
                    // The same close message used by cancel, sent only after a successful save.
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.ClosePBASAdHoc");
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", true);
                }
            }
        }
    }
}
