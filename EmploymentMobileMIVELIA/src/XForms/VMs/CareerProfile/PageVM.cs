/*
 * Drives a career-profile page with seven tabs (my profile, education history, work history,
 * licences, skills, locations and occupations). It loads each tab's data from a
 * CareerProfileController into view-model collections when first needed and keeps that data until
 * a forced refresh. Each Refresh method loads if needed, then sets the shared page state: Title,
 * HelpText, ActionIcon, ActionCommand and the visible-tab flags. Adds, views and deletes hand the
 * work to item screens or to the item's own Delete. Before doing so they subscribe to a
 * MessagingCenter message such as "CareerProfile.OnAdd.SkillVM", which reloads the matching tab
 * once and then unsubscribes. Init must run first: it ensures authentication, opens the first tab
 * and loads the available education and work history that the add action sheets depend on.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    /// <summary>
    /// Implements IAuthenticatedBaseView so that Init can pass the page itself to
    /// AuthenticationController.EnsureUserIsAuthenticatedAsync before any data is requested.
    /// </summary>
    public class PageVM : BaseViewModel, IAuthenticatedBaseView
    {
        #region Constants

        /// <summary>
        /// Each Refresh method copies the help text for its tab into HelpText. InformationCommand
        /// then shows whichever text belongs to the tab that refreshed last.
        /// </summary>
        private const string MyProfileHelpText = "Tell employers a little bit about yourself. Share what you like doing and what makes you happy in a job. You may want to write about your future career plans or highlight past achievements. Sum up who you are and how your skills could benefit an employer.";
        private const string EducationHistoryHelpText = "List your education here.Include your certificates, awards or achievements during your studies that could help you get a job.";
        private const string WorkHistoryHelpText = "List your jobs here. Include your job, the organisation you worked for and the years you worked there. Write a short sentence about your duties and your achievements.";
        private const string SkillsHelpText = "List skills that are relevant to the job that you want. For example, do you have good communication skills, computer skills, physical strength or work well within a team?";
        private const string LicencesHelpText = "Do you have licences or certificates that support your work? Include things like your driver's licence, first aid certificates, forklift licence or food handling certificates.";
        private const string LocationsHelpText = "Let us know where you are able to work so we only match you with jobs in these locations. You can select up to three locations";
        private const string OccupationsHelpText = "Choose an occupation you'd like to do. You can set up 10 occupations across multiple industries.";
        /// <summary>
        /// Shown by OutDatedOccupationCommand whatever the current HelpText is, so it does not
        /// replace the occupations help text.
        /// </summary>
        private const string OutdatedOccupationHelpText = "You may be missing out on job notifications. Remove these outdated occupations and add in new ones";

        /// <summary>
        /// Labels for the add action sheet. AddEducationHistory and AddWorkHistory compare the
        /// string returned by the sheet against these same constants to choose a branch, so a label
        /// and its comparison always change together.
        /// </summary>
        private const string PromptTitleString = "Select from below";
        private const string ButtonCancelString = "Cancel";
        private const string ButtonAddNewString = "Add New";
        private const string ButtonAddFromEducationHistoryString = "Add from Provider Education History";
        private const string ButtonAddFromWorkHistoryString = "Add from Provider Work History";

        #endregion // Constants


        #region Properties

        /// <summary>
        /// Expression-bodied, so every access builds a new CareerProfileController and no
        /// controller state carries over from one call to the next.
        /// </summary>
        CareerProfileController _careerProfileController => new CareerProfileController();
        /// <summary>
        /// Plain auto-property that raises no change notification. Each Refresh method assigns a
        /// new command and then raises OnPropertyChanged for it explicitly.
        /// </summary>
        public ICommand ActionCommand { get; set; }
        /// <summary>
        /// A new Command is built on each read. The command parameter is passed to DeleteItem,
        /// which ignores anything that is not a CareerProfileItemVM.
        /// </summary>
        public ICommand DeleteCareerProfileItem => new Command(async (obj) => await this.DeleteItem(obj));
        /// <summary>
        /// Takes no parameter and acts on SelectedItem, so a selection must be set before the
        /// command runs.
        /// </summary>
        public ICommand ViewCareerProfileItem => new Command(this.ViewItem);
        public ICommand OutDatedOccupationCommand => new Command(DisplayOutdatedOccupationInfo);


        #endregion // Properties


        #region IAuthenticatedBaseView

        public bool CircumventAuthorization { get; set; }
        /// <summary>
        /// Read only by Init. Locations and Occupations open those tabs with a forced load, and
        /// every other value opens My Profile.
        /// </summary>
        public MIVELIA.XForms.Models.CareerProfileTab FirstTab { get; set; }

        #endregion // IAuthenticatedBaseView


        #region Data

        /// <summary>
        /// Created by RefreshMyProfile. EditMyProfile returns without doing anything while it is
        /// still null.
        /// </summary>
        private MyProfileVM _myProfile;
        public MyProfileVM MyProfile
        {
            get { return this._myProfile; }
            set { SetProperty(ref this._myProfile, value); }
        }

        /// <summary>
        /// Null until the education tab is first loaded, and AddEducationHistory returns early
        /// while it is null. Once a refresh has run it always holds a collection, which may be
        /// empty.
        /// </summary>
        private ObservableCollection<EducationHistoryVM> _educationHistory;
        public ObservableCollection<EducationHistoryVM> EducationHistory
        {
            get { return this._educationHistory; }
            // HasEducationHistory is computed on each read, so the setter raises its change
            // whenever a new collection is assigned. The refresh methods replace whole collections
            // rather than editing them in place.
            set { if (SetProperty(ref this._educationHistory, value)) OnPropertyChanged(nameof(HasEducationHistory)); }
        }

        private ObservableCollection<WorkHistoryVM> _workHistory;
        public ObservableCollection<WorkHistoryVM> WorkHistory
        {
            get { return this._workHistory; }
            set { if (SetProperty(ref this._workHistory, value)) OnPropertyChanged(nameof(HasWorkHistory)); }
        }

        /// <summary>
        /// Entries offered by the "Add from Provider Education History" choice. Whether this
        /// collection has any items decides whether that choice is offered at all.
        /// </summary>
        private ObservableCollection<EducationHistoryVM> _availableEducationHistory;
        public ObservableCollection<EducationHistoryVM> AvailableEducationHistory
        {
            get { return this._availableEducationHistory; }
            set { if (SetProperty(ref this._availableEducationHistory, value)) OnPropertyChanged(nameof(HasAvailableEducationHistory)); }
        }

        /// <summary>
        /// Counterpart of AvailableEducationHistory for work history, filled by
        /// LoadAvailableWorkHistory and checked by AddWorkHistory.
        /// </summary>
        private ObservableCollection<WorkHistoryVM> _availableWorkHistory;
        public ObservableCollection<WorkHistoryVM> AvailableWorkHistory
        {
            get { return this._availableWorkHistory; }
            set { if (SetProperty(ref this._availableWorkHistory, value)) OnPropertyChanged(nameof(HasAvailableWorkHistory)); }
        }

        private ObservableCollection<SkillVM> _skills;
        public ObservableCollection<SkillVM> Skills
        {
            get { return this._skills; }
            set { if (SetProperty(ref this._skills, value)) OnPropertyChanged(nameof(HasSkills)); }
        }

        private ObservableCollection<LicenceVM> _licences;
        public ObservableCollection<LicenceVM> Licences
        {
            get { return this._licences; }
            set { if (SetProperty(ref this._licences, value)) OnPropertyChanged(nameof(HasLicences)); }
        }

        private ObservableCollection<LocationVM> _locations;
        public ObservableCollection<LocationVM> Locations
        {
            get { return this._locations; }
            set { if (SetProperty(ref this._locations, value)) OnPropertyChanged(nameof(HasLocations)); }
        }

        /// <summary>
        /// Built by GroupOccupationsByLegacyStatus with at most two groups, one for outdated
        /// occupations and one for current ones. AddOccupation returns early while this is null.
        /// </summary>
        private ObservableCollection<OccupationGroup> _occupationGroups;
        public ObservableCollection<OccupationGroup> OccupationGroups
        {
            get { return this._occupationGroups; }
            set { if (SetProperty(ref this._occupationGroups, value)) OnPropertyChanged(nameof(HasOccupations)); }
        }

        /// <summary>
        /// Text for InformationCommand. DisplayInformation reads the backing field and shows
        /// nothing when it is null or empty.
        /// </summary>
        private string _helpText;
        public string HelpText
        {
            get => this._helpText;
            set => SetProperty(ref this._helpText, value);
        }

        /// <summary>
        /// Set together with ActionCommand by each Refresh method, and switched by EditMyProfile
        /// while the profile is being edited.
        /// </summary>
        private string _actionIcon;
        public string ActionIcon
        {
            get => this._actionIcon;
            set => SetProperty(ref this._actionIcon, value);
        }

        /// <summary>
        /// The seven tab flags are written together by SetVisibilityFlag, so at most one of them is
        /// true. Refresh reads them to decide which tab to reload.
        /// </summary>
        private bool _isMyProfileVisible;
        public bool IsMyProfileVisible
        {
            get { return this._isMyProfileVisible; }
            set { SetProperty(ref this._isMyProfileVisible, value); }
        }

        private bool _isEducationHistoryVisible;
        public bool IsEducationHistoryVisible
        {
            get { return this._isEducationHistoryVisible; }
            set { SetProperty(ref this._isEducationHistoryVisible, value); }
        }

        private bool _isWorkHistoryVisible;
        public bool IsWorkHistoryVisible
        {
            get { return this._isWorkHistoryVisible; }
            set { SetProperty(ref this._isWorkHistoryVisible, value); }
        }

        /// <summary>
        /// Chooses which list the popup shows. AddEducationHistory and AddWorkHistory set one of
        /// these flags true and the other false before they open the popup.
        /// </summary>
        private bool _isAvailableEducationHistoryVisible;
        public bool IsAvailableEducationHistoryVisible
        {
            get { return this._isAvailableEducationHistoryVisible; }
            set { SetProperty(ref this._isAvailableEducationHistoryVisible, value); }
        }

        private bool _isAvailableWorkHistoryVisible;
        public bool IsAvailableWorkHistoryVisible
        {
            get { return this._isAvailableWorkHistoryVisible; }
            set { SetProperty(ref this._isAvailableWorkHistoryVisible, value); }
        }

        private bool _isLicencesVisible;
        public bool IsLicencesVisible
        {
            get { return this._isLicencesVisible; }
            set { SetProperty(ref this._isLicencesVisible, value); }
        }

        private bool _isSkillsVisible;
        public bool IsSkillsVisible
        {
            get { return this._isSkillsVisible; }
            set { SetProperty(ref this._isSkillsVisible, value); }
        }

        private bool _isLocationsVisible;
        public bool IsLocationsVisible
        {
            get { return this._isLocationsVisible; }
            set { SetProperty(ref this._isLocationsVisible, value); }
        }

        private bool _isOccupationsVisible;
        public bool IsOccupationsVisible
        {
            get { return this._isOccupationsVisible; }
            set { SetProperty(ref this._isOccupationsVisible, value); }
        }

        /// <summary>
        /// Every tab refresh and AddAvailableHistory set this to false, so switching tabs or
        /// picking an entry closes the popup.
        /// </summary>
        private bool _isPopupVisible;
        public bool IsPopupVisible
        {
            get { return this._isPopupVisible; }
            set { SetProperty(ref this._isPopupVisible, value); }
        }

        #endregion


        #region Selections

        /// <summary>
        /// The single item that ViewItem opens. Each typed selection below forwards its new value
        /// here.
        /// </summary>
        CareerProfileItemVM _selectedItem;
        public CareerProfileItemVM SelectedItem
        {
            get => this._selectedItem;
            set => SetProperty(ref this._selectedItem, value);
        }

        SkillVM _selectedSkill;
        public SkillVM SelectedSkill
        {
            get => this._selectedSkill;
            // Forwards only when SetProperty reports a change. Setting the same skill again
            // therefore leaves SelectedItem untouched, while setting null clears it.
            set { if (SetProperty(ref this._selectedSkill, value)) SelectedItem = this._selectedSkill; }
        }

        LicenceVM _selectedLicence;
        public LicenceVM SelectedLicence
        {
            get => this._selectedLicence;
            set { if (SetProperty(ref this._selectedLicence, value)) SelectedItem = this._selectedLicence; }
        }

        WorkHistoryVM _selectedWorkHistory;
        public WorkHistoryVM SelectedWorkHistory
        {
            get => this._selectedWorkHistory;
            set { if (SetProperty(ref this._selectedWorkHistory, value)) SelectedItem = this._selectedWorkHistory; }
        }

        EducationHistoryVM _selectedEducationHistory;
        public EducationHistoryVM SelectedEducationHistory
        {
            get => this._selectedEducationHistory;
            set { if (SetProperty(ref this._selectedEducationHistory, value)) SelectedItem = this._selectedEducationHistory; }
        }


        #endregion // Selections


        #region Helpers

        /// <summary>
        /// An unloaded (null) collection counts as empty, so these flags are false before the first
        /// load.
        /// </summary>
        public bool HasEducationHistory => EducationHistory?.Any() ?? false;
        public bool HasWorkHistory => WorkHistory?.Any() ?? false;
        public bool HasAvailableEducationHistory => AvailableEducationHistory?.Any() ?? false;
        public bool HasAvailableWorkHistory => AvailableWorkHistory?.Any() ?? false;
        public bool HasLicences => Licences?.Any() ?? false;
        public bool HasSkills => Skills?.Any() ?? false;
        public bool HasLocations => Locations?.Any() ?? false;
        public bool HasOccupations => OccupationGroups?.Any() ?? false;

        /// <summary>
        /// A new Command is built on each read. It shows the help text of the tab that refreshed
        /// last.
        /// </summary>
        public ICommand InformationCommand => new Command(DisplayInformation);
        public ICommand ClosePopupCommand => new Command(() => { IsPopupVisible = false; });

        #endregion // Helpers


        #region Tabs

        /// <summary>
        /// Every tab button is rebuilt on each read. Tapping a tab refreshes it without forcing, so
        /// cached data is reused and only the title, help text, action and visibility change.
        /// </summary>
        public TabButtonVM MyProfileTabButton => new TabButtonVM
        {
            Title = "My Profile",
            Icon = "\uF007",
            TappedCommand = new Command(async () => await this.RefreshMyProfile(forceRefresh: false))
        };

        public TabButtonVM EducationHistoryTabButton => new TabButtonVM
        {
            Title = "Education\nHistory",
            Icon = "\uF19D",
            TappedCommand = new Command(async () => await this.RefreshEducationHistory(forceRefresh: false))
        };

        public TabButtonVM WorkHistoryTabButton => new TabButtonVM
        {
            Title = "Work\nHistory",
            Icon = "\uF0AD",
            TappedCommand = new Command(async () => await this.RefreshWorkHistory(forceRefresh: false))
        };

        /// <summary>
        /// The licences, skills, locations and occupations buttons pass no argument, so
        /// forceRefresh takes its default of false.
        /// </summary>
        public TabButtonVM LicencesTabButton => new TabButtonVM
        {
            Title = "Licences",
            Icon = "\uF2C3",
            TappedCommand = new Command(async () => await this.RefreshLicences())
        };

        public TabButtonVM SkillsTabButton => new TabButtonVM
        {
            Title = "Skills",
            Icon = "\uF140",
            TappedCommand = new Command(async () => await this.RefreshSkills())
        };

        public TabButtonVM LocationsTabButton => new TabButtonVM
        {
            Title = "Locations",
            Icon = "\uF124",
            TappedCommand = new Command(async () => await this.RefreshLocations())
        };

        public TabButtonVM OccupationsTabButton => new TabButtonVM
        {
            Title = "Occupa\ntions",
            Icon = "\uF0B1",
            TappedCommand = new Command(async () => await this.RefreshOccupations())
        };

        /// <summary>
        /// Returns a new list with new buttons on each read, in the order the tabs are listed.
        /// </summary>
        public List<TabButtonVM> TabButtons => new List<TabButtonVM>
        {
            MyProfileTabButton,
            EducationHistoryTabButton,
            WorkHistoryTabButton,
            LicencesTabButton,
            SkillsTabButton,
            LocationsTabButton,
            OccupationsTabButton
        };

        #endregion // Tabs


        #region Initialisation

        public override async Task OnAppearing()
        {
            await base.OnAppearing();

            // Drops a licence OnAdd subscription, named "CareerProfile.OnAdd.LicenceVM", that
            // ViewItem or AddLicence registered and that has not fired yet. A stale message can
            // then no longer trigger another licence refresh after the page reappears.
            MessagingCenter.Unsubscribe<LicenceVM>(this, $"{nameof(CareerProfile)}.OnAdd.{nameof(LicenceVM)}");
        }

        /// <summary>
        /// Authentication is ensured before any controller call. The first tab is loaded before the
        /// available histories, and those histories must be loaded before an add can offer the
        /// provider choice.
        /// </summary>
        public override async Task Init()
        {
            await AuthenticationController.EnsureUserIsAuthenticatedAsync(this);
            ActionIcon = "\uF040";
            IsPopupVisible = false;

            // Locations and Occupations always reload here. The default path keeps a MyProfile
            // that is already loaded.
            switch (this.FirstTab)
            {
                case CareerProfileTab.Locations:
                    await this.RefreshLocations(forceRefresh: true);
                    break;

                case CareerProfileTab.Occupations:
                    await this.RefreshOccupations(forceRefresh: true);
                    break;

                default:
                    await this.RefreshMyProfile(forceRefresh: false);
                    break;
            }

            // Loaded here so that HasAvailableEducationHistory and HasAvailableWorkHistory are
            // known before an add is tapped. While they are empty, the add actions open a blank
            // item directly.
            await LoadAvailableEducationHistory(forceRefresh: false);
            await LoadAvailableWorkHistory(forceRefresh: false);
        }

        /// <summary>
        /// Reloads only the visible tab, and reloads nothing if no flag is set. The education and
        /// work tabs also reload their available lists so the add choices stay current.
        /// </summary>
        public override async Task Refresh()
        {
            if (IsMyProfileVisible) await this.RefreshMyProfile(forceRefresh: true);
            else if (IsEducationHistoryVisible)
            {
                await this.RefreshEducationHistory(forceRefresh: true);
                await LoadAvailableEducationHistory(forceRefresh: true);
            }
            else if (IsWorkHistoryVisible)
            {
                await this.RefreshWorkHistory(forceRefresh: true);
                await LoadAvailableWorkHistory(forceRefresh: true);
            }
            else if (IsLicencesVisible) await this.RefreshLicences(forceRefresh: true);
            else if (IsSkillsVisible) await this.RefreshSkills(forceRefresh: true);
            else if (IsLocationsVisible) await this.RefreshLocations(forceRefresh: true);
            else if (IsOccupationsVisible) await this.RefreshOccupations(forceRefresh: true);
        }

        #endregion // Initialisation


        #region Methods

        internal void ViewItem()
        {
            // Does nothing when no item is selected.
            if (this.SelectedItem != null)
            {
                Log.Verbose($"{nameof(PageVM)}.{nameof(ViewItem)}: {SelectedItem}");

                string eventName;

                // Only licences get a refresh subscription when viewed. It reloads the licence
                // list when the item screen sends the OnAdd message for its type.
                if (this.SelectedItem is LicenceVM)
                {
                    // Built from the runtime type, which gives "CareerProfile.OnAdd.LicenceVM".
                    // This is the same name that AddLicence and OnAppearing use.
                    eventName = $"{nameof(CareerProfile)}.OnAdd.{this.SelectedItem.GetType().Name}";
                    // Unsubscribing first stops repeated views from stacking several handlers for
                    // the same message, each of which would run its own refresh.
                    MessagingCenter.Unsubscribe<LicenceVM>(this, eventName);
                    MessagingCenter.Subscribe<LicenceVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshLicences(forceRefresh: true);
                        MessagingCenter.Unsubscribe<LicenceVM>(this, eventName);
                    });
                }

                // The selection is cleared after View, so a later ViewItem call does nothing until
                // a new value reaches SelectedItem.
                this.SelectedItem.View();
                this.SelectedItem = null;
            }
        }

        /// <summary>
        /// Opens the item screen for an entry picked from the popup. The OnAdd subscription that
        /// AddEducationHistory or AddWorkHistory registered before opening the popup is what
        /// refreshes the list after a save.
        /// </summary>
        internal void AddAvailableHistory(object item)
        {
            if (item is CareerProfileItemVM vm)
            {
                Log.Verbose($"{nameof(PageVM)}.{nameof(AddAvailableHistory)}: {vm}");

                this.IsPopupVisible = false;
                this._navigateToScreen.OpenScreen(vm);
            }
        }

        /// <summary>
        /// Registers a one-shot refresh for the item's tab before awaiting Delete, so a delete
        /// message sent while Delete runs is still caught.
        /// </summary>
        internal async Task DeleteItem(object item)
        {
            if (item is CareerProfileItemVM vm)
            {
                Log.Verbose($"{nameof(PageVM)}.{nameof(DeleteItem)}: {vm}");

                string eventName;

                // For example, a SkillVM gives "CareerProfile.OnDelete.SkillVM". Each handler
                // below subscribes with the same generic type as the item it matches.
                eventName = $"{nameof(CareerProfile)}.OnDelete.{item.GetType().Name}";

                // A CareerProfileItemVM of any other type gets no refresh subscription but is
                // still passed to Delete.
                if (item is EducationHistoryVM)
                {
                    MessagingCenter.Subscribe<EducationHistoryVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshEducationHistory(forceRefresh: true);
                        MessagingCenter.Unsubscribe<EducationHistoryVM>(this, eventName);
                    });
                }
                else if (item is WorkHistoryVM)
                {
                    MessagingCenter.Subscribe<WorkHistoryVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshWorkHistory(forceRefresh: true);
                        MessagingCenter.Unsubscribe<WorkHistoryVM>(this, eventName);
                    });
                }
                else if (item is LicenceVM)
                {
                    MessagingCenter.Subscribe<LicenceVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshLicences(forceRefresh: true);
                        MessagingCenter.Unsubscribe<LicenceVM>(this, eventName);
                    });
                }
                else if (item is SkillVM)
                {
                    MessagingCenter.Subscribe<SkillVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshSkills(forceRefresh: true);
                        MessagingCenter.Unsubscribe<SkillVM>(this, eventName);
                    });
                }
                else if (item is LocationVM)
                {
                    MessagingCenter.Subscribe<LocationVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshLocations(forceRefresh: true);
                        MessagingCenter.Unsubscribe<LocationVM>(this, eventName);
                    });
                }
                else if (item is OccupationVM)
                {
                    MessagingCenter.Subscribe<OccupationVM>(this, eventName, async (sender) =>
                    {
                        await this.RefreshOccupations(forceRefresh: true);
                        MessagingCenter.Unsubscribe<OccupationVM>(this, eventName);
                    });
                }

                // The deletion itself is left to the item view model. This page only reacts to its
                // message.
                await vm.Delete();
            }
        }

        /// <summary>
        /// Shows the help text of the last refreshed tab, or nothing if no tab has set one.
        /// </summary>
        private void DisplayInformation()
        {
            if (!string.IsNullOrEmpty(this._helpText))
            {
                this._messageService.DisplayAlertMessageDialog("Information", this._helpText);
            }
        }

        /// <summary>
        /// Each flag is a comparison against a single tab. For any of the seven tabs exactly one
        /// flag becomes true, and every other flag is cleared.
        /// </summary>
        private void SetVisibilityFlag(CareerProfileTab careerProfileTab)
        {
            this.IsMyProfileVisible = careerProfileTab == CareerProfileTab.MyProfile;
            this.IsEducationHistoryVisible = careerProfileTab == CareerProfileTab.EducationHistory;
            this.IsWorkHistoryVisible = careerProfileTab == CareerProfileTab.WorkHistory;
            this.IsLicencesVisible = careerProfileTab == CareerProfileTab.Licences;
            this.IsSkillsVisible = careerProfileTab == CareerProfileTab.Skills;
            this.IsLocationsVisible = careerProfileTab == CareerProfileTab.Locations;
            this.IsOccupationsVisible = careerProfileTab == CareerProfileTab.Occupations;
        }

        #region My Profile

        private async Task RefreshMyProfile(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // Loads only when no profile exists yet or a reload is forced. Otherwise the existing
            // view model and its edit state are kept.
            if (this.MyProfile == null || forceRefresh)
            {
                var info = await _careerProfileController.GetMyProfileInformation();
                this.MyProfile = new MyProfileVM(info);
            }

            this.Title = "MY PROFILE";
            this.HelpText = MyProfileHelpText;
            // Matches the icon to the current edit state, because a kept profile can still be in
            // edit mode when the tab is revisited.
            this.ActionIcon = this.MyProfile.IsEditing ? "\uF00C" : "\uF040";
            this.ActionCommand = new Command(() => this.EditMyProfile());
            this.SetVisibilityFlag(CareerProfileTab.MyProfile);
            // ActionCommand raises no notification of its own, so this call is what makes bindings
            // pick up the new action.
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }

        /// <summary>
        /// Toggles edit mode: while editing it saves, and otherwise it starts editing. The icon is
        /// switched before the command runs, and each command runs only if CanExecute allows it.
        /// </summary>
        private void EditMyProfile()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(EditMyProfile)}");

            if (this.MyProfile == null) return;

            if (this.MyProfile.IsEditing)
            {
                this.ActionIcon = "\uF040";
                if (this.MyProfile.SaveEditCommand.CanExecute(null))
                {
                    this.MyProfile.SaveEditCommand.Execute(null);
                }
            }
            else
            {
                this.ActionIcon = "\uF00C";
                if (this.MyProfile.StartEditCommand.CanExecute(null))
                {
                    this.MyProfile.StartEditCommand.Execute(null);
                }
            }
        }

        #endregion // My Profile


        #region Education History

        private async Task RefreshEducationHistory(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // Each returned entry becomes an EducationHistoryVM, initialised one at a time in the
            // order received. A null or empty result gives an empty collection rather than null.
            if (this.EducationHistory == null || forceRefresh)
            {
                var educationHistory = await _careerProfileController.GetEducationHistory();
                var educationHistoryVMs = new List<EducationHistoryVM>();
                if (educationHistory != null && educationHistory.Any())
                {
                    foreach (var history in educationHistory)
                    {
                        var vm = new EducationHistoryVM(history);
                        await vm.Init();
                        educationHistoryVMs.Add(vm);
                    }
                }

                this.EducationHistory = new ObservableCollection<EducationHistoryVM>(educationHistoryVMs);
            }

            this.Title = "EDUCATION HISTORY";
            this.HelpText = EducationHistoryHelpText;
            this.ActionIcon = "\uF067";
            this.ActionCommand = new Command(async () => await this.AddEducationHistory());
            this.SetVisibilityFlag(CareerProfileTab.EducationHistory);
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }

        /// <summary>
        /// Only fills data. Unlike the Refresh methods, it leaves the title, help text, action and
        /// visibility unchanged.
        /// </summary>
        private async Task LoadAvailableEducationHistory(bool forceRefresh = false)
        {
            if (this.AvailableEducationHistory == null || forceRefresh)
            {
                var educationHistory = await _careerProfileController.GetAvailableEducationHistory();
                var educationHistoryVMs = new List<EducationHistoryVM>();
                if (educationHistory != null && educationHistory.Any())
                {
                    foreach (var history in educationHistory)
                    {
                        // Copies four fields into a new EducationHistory. A missing Year falls
                        // back to the current year taken from DateTimeHelper.CurrentDate.
                        var educationHistoryObj = new EducationHistory
                        {
                            Title = history.Title,
                            Institution = history.Institution,
                            Year = history.Year ?? DateTimeHelper.CurrentDate.Year,
                            Achievements = history.Achievements
                        };
                        var vm = new EducationHistoryVM(educationHistoryObj);
                        await vm.Init();
                        educationHistoryVMs.Add(vm);
                    }
                }

                this.AvailableEducationHistory = new ObservableCollection<EducationHistoryVM>(educationHistoryVMs);
            }
        }

        private async Task AddEducationHistory()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(AddEducationHistory)}");


            // Returns early until the education tab has loaded, because the refresh after a save
            // relies on it.
            if (this.EducationHistory == null) return;


            // Subscribe to event
            var eventName = $"{nameof(CareerProfile)}.OnAdd.{typeof(EducationHistoryVM).Name}";
            // Registered before any screen opens so the save message is not missed. The handler
            // refreshes once and then removes itself.
            MessagingCenter.Subscribe<EducationHistoryVM>(this, eventName, async (sender) =>
            {
                await this.RefreshEducationHistory(forceRefresh: true);
                MessagingCenter.Unsubscribe<EducationHistoryVM>(this, eventName);
            });


            // Add
            if (!HasAvailableEducationHistory)
            {
                // With no available history there is nothing to choose from, so a blank item opens
                // without a prompt.
                var item = new EducationHistoryVM(new EducationHistory());
                this._navigateToScreen.OpenScreen(item);
            }
            else
            {
                // The result is matched against the same label constants. Any other result, such
                // as a dismissed sheet, opens nothing.
                string result = await this._messageService.DisplayActionSheetForResult(PromptTitleString, new List<string> { ButtonAddNewString, ButtonAddFromEducationHistoryString });

                if (result == ButtonAddNewString)
                {
                    var item = new EducationHistoryVM(new EducationHistory());
                    this._navigateToScreen.OpenScreen(item);
                }
                else if (result == ButtonAddFromEducationHistoryString)
                {
                    // Shows the popup with the available education list. The work-list flag is
                    // cleared so only one list appears.
                    this.IsPopupVisible = true;
                    this.IsAvailableEducationHistoryVisible = true;
                    this.IsAvailableWorkHistoryVisible = false;
                }
            }
        }

        #endregion // Education History


        #region Work History

        /// <summary>
        /// Same pattern as LoadAvailableEducationHistory. It copies the title, both dates, the
        /// employer name and the description into a new WorkHistory, keeping null dates as they
        /// are.
        /// </summary>
        private async Task LoadAvailableWorkHistory(bool forceRefresh = false)
        {
            if (this.AvailableWorkHistory == null || forceRefresh)
            {
                var workHistory = await _careerProfileController.GetAvailableWorkHistory();
                var workHistoryVMs = new List<WorkHistoryVM>();
                if (workHistory != null && workHistory.Any())
                {
                    foreach (var history in workHistory)
                    {
                        var workHistoryObj = new WorkHistory
                        {
                            Title = history.Title,
                            DateFrom = history.DateFrom,
                            DateTo = history.DateTo,
                            EmployerName = history.EmployerName,
                            Description = history.Description
                        };
                        var vm = new WorkHistoryVM(workHistoryObj);
                        await vm.Init();
                        workHistoryVMs.Add(vm);
                    }
                }

                this.AvailableWorkHistory = new ObservableCollection<WorkHistoryVM>(workHistoryVMs);
            }
        }

        private async Task RefreshWorkHistory(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // Loads on a null collection or a forced reload and builds the WorkHistoryVMs in
            // order. A null or empty result gives an empty collection.
            if (this.WorkHistory == null || forceRefresh)
            {
                var workHistory = await _careerProfileController.GetWorkHistory();
                var workHistoryVMs = new List<WorkHistoryVM>();
                if (workHistory != null && workHistory.Any())
                {
                    foreach (var history in workHistory)
                    {
                        var vm = new WorkHistoryVM(history);
                        await vm.Init();
                        workHistoryVMs.Add(vm);
                    }
                }

                this.WorkHistory = new ObservableCollection<WorkHistoryVM>(workHistoryVMs);
            }

            this.Title = "WORK HISTORY";
            this.HelpText = WorkHistoryHelpText;
            this.ActionIcon = "\uF067";
            this.ActionCommand = new Command(async () => await this.AddWorkHistory());
            this.SetVisibilityFlag(CareerProfileTab.WorkHistory);
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }

        /// <summary>
        /// Mirrors AddEducationHistory for work history: it returns early until loaded, registers a
        /// one-shot OnAdd refresh, then opens a blank item or shows the action sheet.
        /// </summary>
        private async Task AddWorkHistory()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(AddWorkHistory)}");


            if (this.WorkHistory == null) return;


            // Subscribe to event
            var eventName = $"{nameof(CareerProfile)}.OnAdd.{typeof(WorkHistoryVM).Name}";
            MessagingCenter.Subscribe<WorkHistoryVM>(this, eventName, async (sender) =>
            {
                await this.RefreshWorkHistory(forceRefresh: true);
                MessagingCenter.Unsubscribe<WorkHistoryVM>(this, eventName);
            });


            // Add
            if (!HasAvailableWorkHistory)
            {
                var item = new WorkHistoryVM(new WorkHistory());
                this._navigateToScreen.OpenScreen(item);
            }
            else
            {
                string result = await this._messageService.DisplayActionSheetForResult(PromptTitleString, new List<string> { ButtonAddNewString, ButtonAddFromWorkHistoryString });

                if (result == ButtonAddNewString)
                {
                    var item = new WorkHistoryVM(new WorkHistory());
                    this._navigateToScreen.OpenScreen(item);
                }
                else if (result == ButtonAddFromWorkHistoryString)
                {
                    // Shows the popup with the available work list and clears the education-list
                    // flag.
                    this.IsPopupVisible = true;
                    this.IsAvailableEducationHistoryVisible = false;
                    this.IsAvailableWorkHistoryVisible = true;
                }
            }
        }

        #endregion // Work History


        #region Licences

        private async Task RefreshLicences(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // The licence list comes from GetLicenses. It follows the same load-if-needed pattern
            // and header setup as the other tabs.
            if (this.Licences == null || forceRefresh)
            {
                var licences = await _careerProfileController.GetLicenses();
                var licenceVMs = new List<LicenceVM>();
                if (licences != null && licences.Any())
                {
                    foreach (var licence in licences)
                    {
                        var vm = new LicenceVM(licence);
                        await vm.Init();
                        licenceVMs.Add(vm);
                    }
                }

                this.Licences = new ObservableCollection<LicenceVM>(licenceVMs);
            }

            this.Title = "LICENCES AND ACCREDITATIONS";
            this.HelpText = LicencesHelpText;
            this.ActionIcon = "\uF067";
            this.ActionCommand = new Command(() => this.AddLicence());
            this.SetVisibilityFlag(CareerProfileTab.Licences);
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }

        /// <summary>
        /// Always opens a blank licence screen, with no action sheet. Its subscription uses the
        /// same message name as ViewItem's licence subscription.
        /// </summary>
        private void AddLicence()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(AddLicence)}");


            if (this.Licences == null) return;


            // Subscribe to event
            var eventName = $"{nameof(CareerProfile)}.OnAdd.{typeof(LicenceVM).Name}";
            MessagingCenter.Subscribe<LicenceVM>(this, eventName, async (sender) =>
            {
                await this.RefreshLicences(forceRefresh: true);
                MessagingCenter.Unsubscribe<LicenceVM>(this, eventName);
            });


            // Add
            var item = new LicenceVM(new Licence());
            this._navigateToScreen.OpenScreen(item);
        }

        #endregion // Licences


        #region Skills

        private async Task RefreshSkills(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // Skills follow the same pattern: load on null or forced reload, then set the header,
            // action and visibility.
            if (this.Skills == null || forceRefresh)
            {
                var skills = await _careerProfileController.GetSkills();
                var skillVMs = new List<SkillVM>();
                if (skills != null && skills.Any())
                {
                    foreach (var skill in skills)
                    {
                        var vm = new SkillVM(skill);
                        await vm.Init();
                        skillVMs.Add(vm);
                    }
                }

                this.Skills = new ObservableCollection<SkillVM>(skillVMs);
            }

            this.Title = "SKILLS";
            this.HelpText = SkillsHelpText;
            this.ActionIcon = "\uF067";
            this.ActionCommand = new Command(() => this.AddSkill());
            this.SetVisibilityFlag(CareerProfileTab.Skills);
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }

        #endregion // Skills


        #region Locations

        private async Task RefreshLocations(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // Locations follow the same pattern. A null or empty result leaves an empty
            // collection, so AddLocation works even with no saved locations.
            if (this.Locations == null || forceRefresh)
            {
                var locations = await _careerProfileController.GetLocations();
                var locationVMs = new List<LocationVM>();
                if (locations != null && locations.Any())
                {
                    foreach (var location in locations)
                    {
                        var vm = new LocationVM(location);
                        await vm.Init();
                        locationVMs.Add(vm);
                    }
                }

                this.Locations = new ObservableCollection<LocationVM>(locationVMs);
            }

            this.Title = "LOCATIONS";
            this.HelpText = LocationsHelpText;
            this.ActionIcon = "\uF067";
            this.ActionCommand = new Command(() => this.AddLocation());
            this.SetVisibilityFlag(CareerProfileTab.Locations);
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }

        #endregion // Locations

        #region Occupations
        private async Task RefreshOccupations(bool forceRefresh = false)
        {
            this.IsPopupVisible = false;

            // Occupations are grouped rather than stored as a flat list. A null result still
            // leaves an empty OccupationGroups.
            if (this.OccupationGroups == null || forceRefresh)
            {
                var occupations = await _careerProfileController.GetOccupations();

                GroupOccupationsByLegacyStatus(occupations);
            }

            this.Title = "OCCUPATIONS";
            this.HelpText = OccupationsHelpText;
            this.ActionIcon = "\uF067";
            this.ActionCommand = new Command(() => this.AddOccupation());
            this.SetVisibilityFlag(CareerProfileTab.Occupations);
            this.OnPropertyChanged(nameof(this.ActionCommand));
        }
        #endregion // Occupations

        /// <summary>
        /// Returns early until the locations tab has loaded. It then registers a one-shot refresh
        /// and opens the add screen for a new LocationVM.
        /// </summary>
        private void AddLocation()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(AddLocation)}");


            if (this.Locations == null) return;


            // Subscribe to event
            var eventName = $"{nameof(CareerProfile)}.OnAdd.{typeof(LocationVM).Name}";
            MessagingCenter.Subscribe<LocationVM>(this, eventName, async (sender) =>
            {
                await this.RefreshLocations(forceRefresh: true);
                MessagingCenter.Unsubscribe<LocationVM>(this, eventName);
            });


            // Add
            var item = new LocationVM(string.Empty);
            this._navigateToScreen.OpenScreen(item);
        }

        /// <summary>
        /// Returns early until the occupations tab has loaded. It then registers a one-shot refresh
        /// keyed on OccupationVM and opens a new OccupationVM screen.
        /// </summary>
        private void AddOccupation()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(AddOccupation)}");


            if (this.OccupationGroups == null) return;


            // Subscribe to event
            var eventName = $"{nameof(CareerProfile)}.OnAdd.{typeof(OccupationVM).Name}";
            MessagingCenter.Subscribe<OccupationVM>(this, eventName, async (sender) =>
            {
                await this.RefreshOccupations(forceRefresh: true);
                MessagingCenter.Unsubscribe<OccupationVM>(this, eventName);
            });


            // Add
            var item = new OccupationVM();
            this._navigateToScreen.OpenScreen(item);
        }

        /// <summary>
        /// Returns early until the skills tab has loaded. It then registers a one-shot refresh and
        /// opens a blank skill screen.
        /// </summary>
        private void AddSkill()
        {
            Log.Verbose($"{nameof(PageVM)}.{nameof(AddSkill)}");


            if (this.Skills == null) return;


            // Subscribe to event
            var eventName = $"{nameof(CareerProfile)}.OnAdd.{typeof(SkillVM).Name}";
            MessagingCenter.Subscribe<SkillVM>(this, eventName, async (sender) =>
            {
                await this.RefreshSkills(forceRefresh: true);
                MessagingCenter.Unsubscribe<SkillVM>(this, eventName);
            });


            // Add
            var item = new SkillVM(new Skill());
            this._navigateToScreen.OpenScreen(item);
        }

        #region OutdatedOccupation

        /// <summary>
        /// Splits occupations by IsLegacyOccupation. For example, three occupations with one legacy
        /// give two groups, titled "Current Occupations" and "Outdated Occupations" and ordered by
        /// whichever kind appears first in the list. With no legacy occupations, the single group
        /// gets an empty title, and a null list gives no groups.
        /// </summary>
        private void GroupOccupationsByLegacyStatus(List<Occupation> occupations)
        {
            // Decides whether the current group needs a heading. A heading is only needed when an
            // outdated group sits beside it.
            var hasLegacyOccupations = occupations?.Any(o => o.IsLegacyOccupation) ?? false;
            var groups = occupations
                ?.GroupBy(a => a.IsLegacyOccupation)
                .Select(g => new OccupationGroup(
                    g.Key ? "Outdated Occupations" : hasLegacyOccupations ? "Current Occupations" : string.Empty,
                    g.Select(o => new OccupationVM()
                    {
                        Occupation = o
                    }).ToList(),
                    g.Key
                ))
                .ToList() ?? new List<OccupationGroup>();

            // Always assigns a new collection, which raises the HasOccupations change through the
            // setter.
            OccupationGroups = new ObservableCollection<OccupationGroup>(groups ?? new List<OccupationGroup>());
        }

        /// <summary>
        /// Shows the fixed outdated-occupation text, independent of HelpText.
        /// </summary>
        private void DisplayOutdatedOccupationInfo()
        {
            _messageService.DisplayAlertMessageDialog("Information", OutdatedOccupationHelpText);
        }

        #endregion // OutdatedOccupation

        #endregion // Methods
    }
}
