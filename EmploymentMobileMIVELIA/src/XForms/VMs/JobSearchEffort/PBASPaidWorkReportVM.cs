/*
 * Drives a screen for reporting paid work in a period: a report view model holds a list of row
 * view models, one per employer, and all rows are editable or read-only together. Rows reach the
 * report through messaging-center messages: a row's remove command asks the report to drop it, and
 * a row's validation change makes the report re-raise IsValid; these subscriptions exist only
 * between OnAppearing and OnDisappearing. Init loads the declaration text and enables saving.
 * Saving validates every row, turns the rows back into Work models and sends the report through
 * the points service, then closes the view and, if anything changed, asks for a dashboard refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using SysPortable = Employment.Mobile.SystemPortable;
using XFormsPortable = Employment.Mobile.Base.Portable;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    /// <summary>
    /// Edits or views one PaidWorkReport by keeping its Work entries as an observable collection of
    /// PBASPaidWorkVM rows, which are converted back to models only on save.
    /// </summary>
    public class PBASPaidWorkReportVM : BaseViewModel
    {
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();
        /// <summary>
        /// Public field read by the save command's CanExecute; it starts false, so saving stays off
        /// until Init finishes. Because a field raises no change event, every write is followed by
        /// ChangeCanExecute on the command.
        /// </summary>
        public bool SaveCommandEnabled;
        /// <summary>
        /// Set only after a server-side delete or a successful save; CloseView reads it to decide
        /// whether to notify listeners that jobs changed.
        /// </summary>
        bool _hasChanged = false;
        public ICommand TouchAddPaidWorkRowCommand { get => new Command(AddPaidWorkRow); }
        Command _touchSavePaidWorkCommand;
        /// <summary>
        /// Built once and cached, so Init and SavePaidWork can call ChangeCanExecute on the same
        /// instance the view is bound to.
        /// </summary>
        public ICommand TouchSavePaidWorkCommand { get => _touchSavePaidWorkCommand ?? (_touchSavePaidWorkCommand = new Command(async () => await SavePaidWork(), () => SaveCommandEnabled)); }
        public ICommand TouchCancelPaidWorkCommand { get => new Command(CloseView); }
        public ICommand AcceptedDeclarationDisclaimerLabelTouchCommand { get => new Command(() => { AcceptedDeclaration = !AcceptedDeclaration; }); }
        /// <summary>
        /// For example, IsEditable true and IsInsert false gives "Edit Paid work"; when IsEditable
        /// is false, IsInsert is ignored.
        /// </summary>
        public string Title => IsEditable ? $"{(IsInsert ? "Add" : "Edit")} Paid work" : "View Paid work";
        /// <summary>
        /// On iOS the text is prefixed with a viewport meta tag so the HTML is laid out at device
        /// width; other platforms get the text alone.
        /// </summary>
        public string Introduction => $"{(Device.RuntimePlatform == "iOS" ? XFormsPortable.HtmlHelper.DeviceViewportMetaTag : string.Empty)}Have you done paid work this reporting period? Report it and you'll get points for it!<br/><br/>Make sure what you tell us is accurate and matches what you tell Services Australia.<br/><br/>If you asked us or your provider to make changes for you - check that the information below is correct!";
        public string AddNewEmployerButtonText => "\uF067 Add new employer";
        /// <summary>
        /// Chooses between two messages from HasReEngagement alone; the setters of HasReEngagement
        /// and AssignedPaidWorkThisPeriod both re-raise this property.
        /// </summary>
        public string AlreadyHavePaidWorkReportMessage => HasReEngagement ? "You already added paid work. You need to report something else, like job applications, to meet your re-engagement requirement." : "Want to update your paid work report for this period? Click the tile in the activation task list to add or remove hours or employers.";

        /// <summary>
        /// True only when the declaration is accepted and no row reports itself invalid. A null or
        /// empty row list counts as valid, but a new row starts with IsValid false until its
        /// ValidationChanged runs.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (AcceptedDeclaration)
                {
                    return !PaidWorkReports?.Any(a => !a.IsValid) ?? true;
                }
                return false;
            }
        }
        public bool HasReports => PaidWorkReports?.Any() ?? false;
        /// <summary>
        /// Estimated height of the rows list: 35 per row plus 45, plus 68 on phones or 34 on
        /// tablets. For example, three rows on a phone give 3*35+45+68 = 218, and on a tablet 184;
        /// with no rows it is a fixed 100.
        /// </summary>
        public int CollectionViewHeight
        {
            get
            {
                int height = 0;
                if (HasReports)
                {
                    height += PaidWorkReports.Count * 35;
                    height += 45;
                    height += Device.Idiom != TargetIdiom.Tablet ? 68 : 34;
                }
                else
                {
                    height = 100;
                }
                return height;
            }
        }
        PaidWorkReport _paidWorkReport;
        /// <summary>
        /// Setting a changed report clears the accepted declaration and derives
        /// AssignedToReEngagement, which is false for a null report or a non-positive requirement
        /// id.
        /// </summary>
        public PaidWorkReport PaidWorkReport
        {
            get => _paidWorkReport;
            set
            {
                if (SetProperty(ref _paidWorkReport, value))
                {
                    AcceptedDeclaration = false;
                    AssignedToReEngagement = _paidWorkReport?.ReEngagementRequirementId > 0;
                    OnPropertyChanged(nameof(Title));
                }

                // Runs on every set, even when the value is unchanged, so the rows are always
                // rebuilt from the model. Each row takes the current IsEditable; later IsEditable
                // changes are pushed to the rows by that setter.
                var paidWorkReports = PaidWorkReport?.PaidWorkReports?.Select(j => new PBASPaidWorkVM { PaidWork = j, IsEditable = IsEditable });
                // A null report or a null Work list gives one blank editable-or-not row, so the
                // screen always has at least one row to fill in.
                if (paidWorkReports == null)
                {
                    paidWorkReports = new List<PBASPaidWorkVM> { new PBASPaidWorkVM { IsEditable = IsEditable } };
                }
                PaidWorkReports = new System.Collections.ObjectModel.ObservableCollection<PBASPaidWorkVM>(paidWorkReports);
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<PBASPaidWorkVM> _paidWorkReports;
        public System.Collections.ObjectModel.ObservableCollection<PBASPaidWorkVM> PaidWorkReports
        {
            get => _paidWorkReports;
            set
            {
                // HasReports and CollectionViewHeight depend on this collection, but adding or
                // removing items does not pass through this setter, so the methods that change the
                // collection raise those properties themselves.
                if (SetProperty(ref _paidWorkReports, value))
                {
                    OnPropertyChanged(nameof(HasReports));
                    OnPropertyChanged(nameof(CollectionViewHeight));
                }
            }
        }

        bool _isInsert;
        public bool IsInsert
        {
            get => _isInsert;
            set
            {
                if (SetProperty(ref _isInsert, value))
                {
                    OnPropertyChanged(nameof(Title));
                }
            }
        }
        bool _isEditable;
        /// <summary>
        /// A change is copied to every existing row, so the whole list switches between edit and
        /// view mode together.
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (SetProperty(ref _isEditable, value))
                {
                    OnPropertyChanged(nameof(Title));
                    if (PaidWorkReports?.Any() ?? false)
                    {
                        foreach (var paidwork in PaidWorkReports)
                        {
                            paidwork.IsEditable = IsEditable;
                        }
                    }
                }
            }
        }
        bool _assignedPaidWorkThisPeriod;
        public bool AssignedPaidWorkThisPeriod
        {
            get => _assignedPaidWorkThisPeriod;
            set
            {
                if (SetProperty(ref _assignedPaidWorkThisPeriod, value))
                {
                    OnPropertyChanged(nameof(AlreadyHavePaidWorkReportMessage));
                }
            }
        }
        bool _assignedToReEngagement;
        public bool AssignedToReEngagement { get => _assignedToReEngagement; set => SetProperty(ref _assignedToReEngagement, value); }
        bool _hasReEngagement;
        public bool HasReEngagement
        {
            get => _hasReEngagement;
            set
            {
                if (SetProperty(ref _hasReEngagement, value))
                {
                    OnPropertyChanged(nameof(AlreadyHavePaidWorkReportMessage));
                }
            }
        }

        string _createdByUser;
        public string CreatedByUser { get => _createdByUser; set => SetProperty(ref _createdByUser, value); }

        string _nLRZeroPointExplanation;
        public string NLRZeroPointExplanation { get => _nLRZeroPointExplanation; set => SetProperty(ref _nLRZeroPointExplanation, value); }

        string _declarationText;
        public string DeclarationText { get => _declarationText; set => SetProperty(ref _declarationText, value); }

        bool _acceptedDeclaration;
        public bool AcceptedDeclaration
        {
            get => _acceptedDeclaration;
            set
            {
                if (SetProperty(ref _acceptedDeclaration, value))
                {
                    OnPropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// In the designer only, fills the view model with random sample values; at run time the
        /// constructor leaves all state at defaults.
        /// </summary>
        public PBASPaidWorkReportVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                if (Utilities.RandomBool())
                {
                    var reports = new List<PBASPaidWorkVM>();
                    for (int i = 0; i < SysPortable.Constants.Random.Next(5); i++)
                    {
                        reports.Add(new PBASPaidWorkVM());
                    }
                    PaidWorkReports = new System.Collections.ObjectModel.ObservableCollection<PBASPaidWorkVM>(reports);
                }
                CreatedByUser = Utilities.RandomBool() ? "Added by " + Utilities.GenerateWords(1) : string.Empty;
                AcceptedDeclaration = Utilities.RandomBool();
                IsEditable = Utilities.RandomBool();
                IsInsert = Utilities.RandomBool();
                DeclarationText = Utilities.GenerateSentences();
                AssignedToReEngagement = Utilities.RandomBool();
                HasReEngagement = AssignedToReEngagement || Utilities.RandomBool();
            }
        }
        /// <summary>
        /// Loads the declaration from a published CMS list, falling back to the inline HTML, then
        /// enables the save command; until this completes, save cannot run.
        /// </summary>
        public override async Task Init()
        {
            DeclarationText = await _cmsService.GetValueFromPublishedListWithOverride("PbasTemplates", "PaidWorkDeclaration", @"
I declare that:
<ul>
    <li>The information I have recorded is true and correct.</li>
    <li>I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.</li>
    <li>I understand that I must declare my income to Services Australia.</li>
    <li>I confirm the hours of work declared here arer the same as those I have reported, or will report, to Services Australia.</li>
</ul>
");
            SaveCommandEnabled = true;
            _touchSavePaidWorkCommand?.ChangeCanExecute();
        }
        /// <summary>
        /// Subscribes to the row messages; the matching unsubscribe is in OnDisappearing, so row
        /// removal and validity updates only reach this view model while it is on screen.
        /// </summary>
        public override async Task OnAppearing()
        {
            MessagingCenter.Subscribe<PBASPaidWorkVM>(this, "JobSearchEffort.PBASPaidWorkRemoveRow", async (PBASPaidWorkVM sender) =>
            {
                Log.Verbose("PBASPaidWorkReportVM.Init: JobSearchEffort.PBASPaidWorkRemoveRow event.");
                if (sender != null)
                {
                    bool removedItem = false;
                    // A row with a positive WorkId is already stored, so it needs the user's
                    // confirmation and a server delete; a row that was never saved is just dropped
                    // from the list.
                    if (sender.PaidWork?.WorkId > 0)
                    {
                        bool confirmRemoveItem = await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to remove this item?", "OK", "Cancel", true);
                        if (confirmRemoveItem)
                        {
                            var apiWork = await _pointsService.DeleteWork(sender.PaidWork.WorkId);
                            if (apiWork.IsDeleted)
                            {
                                // Marks the report as changed so that closing the view later
                                // signals a refresh even if the user does not save.
                                removedItem = _hasChanged = true;
                            }
                            else
                            {
                                _messageService.DisplayAlertMessageDialog("Error", $"Something went wrong deleting paid work for {apiWork.EmployerName}, please try again later or use mobile-friendly jobactive.gov.au.", false);
                            }
                        }
                    }
                    else
                    {
                        removedItem = true;
                    }

                    if (removedItem)
                    {
                        // Removing from the collection does not pass through the PaidWorkReports
                        // setter, so the dependent properties are raised by hand.
                        PaidWorkReports.Remove(sender);
                        OnPropertyChanged(nameof(IsValid));
                        OnPropertyChanged(nameof(HasReports));
                        OnPropertyChanged(nameof(CollectionViewHeight));
                    }

                }
            });
            MessagingCenter.Subscribe<string>(this, "JobSearchEffort.PBASPaidWorkIsValidEmployerRowChanged", (_) =>
            {
                Log.Verbose("PBASPaidWorkReportVM.Init: JobSearchEffort.PBASPaidWorkIsValidEmployerRowChanged event.");
                OnPropertyChanged(nameof(IsValid));
            });
        }
        public override async Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<PBASPaidWorkVM>(this, "JobSearchEffort.PBASPaidWorkRemoveRow");
            MessagingCenter.Unsubscribe<string>(this, "JobSearchEffort.PBASPaidWorkIsValidEmployerRowChanged");
        }

        /// <summary>
        /// Adds a blank row with the current edit mode; the new row's IsValid is false, which keeps
        /// the report invalid until the row validates.
        /// </summary>
        void AddPaidWorkRow()
        {
            PaidWorkReports.Add(new PBASPaidWorkVM { IsEditable = IsEditable });
            OnPropertyChanged(nameof(CollectionViewHeight));
        }

        /// <summary>
        /// Only runs with the declaration accepted. It disables the save command for the duration
        /// so a second tap cannot start another save, and re-enables it at the end on every path,
        /// including cancellation and errors.
        /// </summary>
        async Task SavePaidWork()
        {
            if (AcceptedDeclaration)
            {
                SaveCommandEnabled = false;
                _touchSavePaidWorkCommand?.ChangeCanExecute();
                Log.Verbose($"PBASPaidWorkReportVM.SavePaidWork");
                // Without a re-engagement no confirmation is asked; with one, the user must accept
                // that the report can't be changed afterwards.
                var confirmedSubmit =
                    !HasReEngagement
                    || await _messageService.DisplayAlertMessageDialogForResult("Report paid work", "Once you report paid work to your re-engagement you can't change or delete it.\n\nAre you sure you want to add these paid work details?", "Yes", "No", true);
                if (confirmedSubmit)
                {
                    // Reuses the loaded report so its identity is kept on update, or starts a new
                    // one for an insert.
                    var message = PaidWorkReport ?? new PaidWorkReport();
                    // With no rows, nothing is sent and the method just re-enables save.
                    if (PaidWorkReports?.Any() ?? false)
                    {
                        var hasError = false;
                        var validationMessages = new List<string>();
                        // Rows are checked one at a time and every message is collected, so the
                        // user sees all problems in one dialog, joined by new lines.
                        foreach (var paidWork in PaidWorkReports)
                        {
                            var valMessage = await paidWork.ValidatePaidWork();
                            if (!string.IsNullOrEmpty(valMessage))
                            {
                                validationMessages.Add(valMessage);
                                hasError = true;
                            }
                        }
                        if (validationMessages.Any())
                        {
                            _messageService.DisplayAlertMessageDialog("Error", string.Join("\n", validationMessages), false);
                        }
                        // Server-side checks passed, so the per-row IsValid flags set through
                        // ValidationChanged decide whether to send.
                        if (!hasError)
                        {
                            hasError = PaidWorkReports.Any(a => !a.IsValid);
                        }
                        if (!hasError)
                        {
                            // Each row writes its fields back into its own Work model, so existing
                            // entries keep their ids.
                            message.PaidWorkReports = PaidWorkReports.Select(a => a.GetPaidWorkModel()).ToList();

                            _messageService.ShowProgress("Saving");
                            var success = await _pointsService.CreateOrUpdatePaidWorkReport(message);
                            if (success)
                            {
                                _messageService.HideProgress();
                                _hasChanged = true;
                                CloseView();
                            }
                            else
                            {
                                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.", true);
                            }
                        }
                    }
                }
                SaveCommandEnabled = true;
                _touchSavePaidWorkCommand?.ChangeCanExecute();
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please indicate that you accept the declaration", true);
            }
        }

        /// <summary>
        /// When something changed, it clears the flag, sets the dashboard cache to refresh its
        /// tasks and broadcasts a jobs-changed message. Clearing PaidWorkReport goes through its
        /// setter, which resets the declaration and leaves one blank row for the next use.
        /// </summary>
        void CloseView()
        {
            if (_hasChanged)
            {
                _hasChanged = false;
                _jobSeekerService.DashboardCacheUpdateFor = Portable.Models.DashboardItems.DashboardCacheUpdateFor.Tasks;
                MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
            }
            if (PaidWorkReport != null)
            {
                PaidWorkReport = null;
            }
            MessagingCenter.Send("GenericStringSource", "JobSearchEffort.ClosePBASPaidWork");
        }
    }

    /// <summary>
    /// One employer row: edits the employer name, ABN and hours as strings and converts them back
    /// to a Work model when asked.
    /// </summary>
    public class PBASPaidWorkVM : BaseViewModel
    {
        IBlueWordService _blueWordService => ServiceFactory.Resolve<IBlueWordService>();
        /// <summary>
        /// Sends a remove request that the report view model handles, including any confirmation
        /// and server delete.
        /// </summary>
        public ICommand TouchRemoveRowCommand { get => new Command(RemovePaidWork, () => IsEditable); }
        public string AccessibleTextForRemoveRow => $"Tap to remove Paid work {(!string.IsNullOrEmpty(EmployerName) ? $"for {EmployerName}" : "for this item")}";
        /// <summary>
        /// Plain property with no change notification; it is written through ValidationChanged,
        /// which tells the report to re-check.
        /// </summary>
        public bool IsValid { get; set; }

        Work _paidWork;
        /// <summary>
        /// Copying a new model into the editable strings: null or zero hours become an empty
        /// string, and other hours are rounded to two places, so 7.456 shows as 7.46.
        /// </summary>
        public Work PaidWork
        {
            get => _paidWork;
            set
            {
                if (SetProperty(ref _paidWork, value))
                {
                    EmployerName = PaidWork?.EmployerName ?? string.Empty;
                    EmployerABN = PaidWork?.ABN ?? string.Empty;
                    HoursWorked = PaidWork?.HoursWorked > 0 ? $"{Math.Round(PaidWork.HoursWorked, 2)}" : string.Empty;
                }
            }
        }
        bool _isEditable;
        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }
        string _employerName;

        public string EmployerName
        {
            get => _employerName;
            set
            {
                if (SetProperty(ref _employerName, value))
                {
                    OnPropertyChanged(nameof(AccessibleTextForRemoveRow));
                }
            }
        }
        string _employerABN;
        public string EmployerABN
        {
            get => _employerABN;
            set => SetProperty(ref _employerABN, value);
        }
        string _hoursWorked;
        public string HoursWorked { get => _hoursWorked; set => SetProperty(ref _hoursWorked, value); }

        public PBASPaidWorkVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                EmployerABN = Utilities.RandomBool() ? Utilities.GenerateNumbers(10) : string.Empty;
                EmployerName = Utilities.RandomBool() ? Utilities.RandomWords(1, 3) + " Pty Ltd" : string.Empty;
                HoursWorked = Utilities.RandomBool() ? $"{Math.Round(SysPortable.Constants.Random.NextDouble() * 20, 2)}" : string.Empty;
                IsEditable = Utilities.RandomBool();
            }
        }
        /// <summary>
        /// Writes the edited fields into the existing Work when there is one, otherwise into a new
        /// Work. Hours that don't parse as a decimal become zero; others are rounded to two places
        /// with the default banker's rounding, so "2.345" gives 2.34.
        /// </summary>
        public Work GetPaidWorkModel()
        {
            var paidWork = PaidWork ?? new Work();

            paidWork.EmployerName = EmployerName;
            paidWork.ABN = EmployerABN;
            paidWork.HoursWorked = Utilities.IsDecimal(HoursWorked) ? Math.Round(Convert.ToDecimal(HoursWorked), 2) : decimal.Zero;
            return paidWork;
        }

        /// <summary>
        /// Called with the row's validation result; the broadcast makes the report view model raise
        /// IsValid again.
        /// </summary>
        public void ValidationChanged(bool isValid)
        {
            IsValid = isValid;
            MessagingCenter.Send("GenericStringSource", "JobSearchEffort.PBASPaidWorkIsValidEmployerRowChanged");
        }
        private void RemovePaidWork()
        {
            MessagingCenter.Send(this, "JobSearchEffort.PBASPaidWorkRemoveRow");
        }
        /// <summary>
        /// Returns employer name suggestions for the given search text, which defaults to an empty
        /// string.
        /// </summary>
        public async Task<List<string>> GetEmployerSuggestions(string employerNameSearch = "")
        {
            return await WorkEmployerHelper.GetWorkEmployers(employerNameSearch);
        }
        /// <summary>
        /// An empty employer name passes without a check. Otherwise the name is checked through the
        /// blue word service, and a non-empty result adds that service's ErrorMessage. The result
        /// is empty when the row is valid.
        /// </summary>
        public async Task<string> ValidatePaidWork()
        {
            string errorMessage = string.Empty;

            if (!string.IsNullOrEmpty(EmployerName))
            {
                var bwEmployerCheck = await _blueWordService.CheckBlueWords(EmployerName);
                if (!string.IsNullOrEmpty(bwEmployerCheck))
                {
                    errorMessage += $"{(string.IsNullOrEmpty(errorMessage) ? string.Empty : Environment.NewLine)}{_blueWordService.ErrorMessage}";
                }
            }

            return errorMessage;
        }
    }

}
