/*
 * Runs the job seeker dashboard screen. Init starts authentication, fetches the dashboard model
 * from the network, and then does one of two things: it shows an error and signs out, or it passes
 * the model to DashboardModelChanged. That method fills the header, banners, effort, to-do, tips,
 * jobs-of-interest and frequent-button child view models. OnAppearing subscribes to
 * MessagingCenter events raised by those children, and OnDisappearing removes the same
 * subscriptions. Handlers that edit the model re-cache it and set the service's
 * DashboardCacheUpdateFor reason; Refresh refetches only while that reason is not None and the
 * user is signed in. LoadingState lets Init do its work once per instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.ToDo;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Forms;
using MiveliaAuthenticationController = Employment.Mobile.MIVELIA.Portable.MiveliaAuthenticationController;
using Constants = Employment.Mobile.SystemPortable.Constants;
using FrequentButton = Employment.Mobile.MIVELIA.Portable.Models.FrequentButton;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    /// <summary>
    /// Child view models such as Header, NudgeBanner and Compliance are created with the page and
    /// registered in the constructor. Per-item cells (to-dos, tips, jobs of interest) are rebuilt
    /// and registered each time the model is bound.
    /// </summary>
    public class PageVM : BaseViewModel, IFlyoutView, IJobseekerDashboardView, IAuthenticatedBaseView
    {
        /// <summary>
        /// Each service property resolves from the IoC container on every read instead of holding
        /// an instance, so each call uses whatever the container returns at that moment.
        /// </summary>
        private IAuthenticationService _authenticationService
            => IoC.ServiceFactory.Resolve<IAuthenticationService>();

        private IMenuOverride _menuOverride
            => IoC.ServiceFactory.Resolve<IMenuOverride>();

        private IJobSeekerService _jobseekerService
            => IoC.ServiceFactory.Resolve<IJobSeekerService>();

        private IDismissalService _dismissalService
            => IoC.ServiceFactory.Resolve<IDismissalService>();

        private IJobseekerMessageService _jobseekerMessageService
            => IoC.ServiceFactory.Resolve<IJobseekerMessageService>();

        private INudgeService _nudgeService
            => IoC.ServiceFactory.Resolve<INudgeService>();

        private FrequentButtonsDAL _frequentButtonsDAL 
            => IoC.ServiceFactory.Resolve<FrequentButtonsDAL>();
        
        private ToDoController _toDoListController
            => new ToDoController();

        /// <summary>
        /// Set after the network-error alert has been shown. HandleLoginResult then shows the alert
        /// and signs out only the first time a failed load reaches it.
        /// </summary>
        private bool displayedNetworkError = false;
        /// <summary>
        /// Guards the sign_in_successful analytics event so this view model sends it at most once.
        /// </summary>
        private bool signInEventTracked = false;
        private ObservableCollection<FrequentButtonVM> _frequentButtons;
        private ObservableCollection<ToDoCellVM> _toDoItems;
        private ObservableCollection<JobsOfInterestVM> _jobsOfInterest;
        private ObservableCollection<UsefulLinkVM> _tipsAndAdvice;
        private bool _isComplianceVisible;
        private bool _isToDoItemsVisible;
        private bool _isJobSeekerMessageVisible;
        private bool _isPublicConfiguration;
        private bool _isPBASJobSearchEffort;
        private bool _isVisible;
        private bool _isBusyRefreshing;
        private bool _isPullToRefreshEnabled;
        private bool _isJobsAppliedVisible;
        private string _jobsOfInterestNoItems;

        public PageVM()
        {
            // No model at start. The visibility getters that read DashboardDataModel use a
            // null-conditional check and compare with true, so a null model reads as hidden.
            DashboardDataModel = null;

            // The fixed child view models are registered once here. DashboardModelChanged only
            // assigns data to them later and never registers them again.
            AddVMPage(Header);
            AddVMPage(NudgeBanner);
            AddVMPage(JobSearchEffort);
            AddVMPage(PBASJobSearchEffort);
            AddVMPage(JobSearchReportingOptions);
            AddVMPage(Compliance);
            AddVMPage(JobSearch);
            AddVMPage(AppliedJobs);
            AddVMPage(JobseekerMessageBanner);

            // add mock frequent buttons for design mode scenario
            if (DesignMode.IsDesignModeEnabled)
            {
                // Design-mode sample data only. At runtime FrequentButtons is built from stored
                // buttons in DashboardModelChanged.
                FrequentButtons = new ObservableCollection<FrequentButtonVM>
                {
                    new FrequentButtonVM {Model = new LinkItem("Job Search", "JobSearch", "\uF002", MenuType.Jobseeker_Employment_Services, "#006399")},
                    new FrequentButtonVM {Model = new LinkItem("Job Plan", "EppList", "\uF279", MenuType.Jobseeker_Employment_Services, "#006399")},
                    new FrequentButtonVM {Model = new LinkItem("Activities", "ActivitySearch", "\uF2BB", MenuType.Jobseeker_Employment_Services, "#006399")},
                    new FrequentButtonVM {Model = new LinkItem("My Provider", "ContactMyProvider", "\uF0B1", MenuType.Jobseeker_Employment_Services, "#006399")}
                };

                // In design mode, random flags choose which optional sections appear, so the
                // preview can show the screen with and without them.
                if (Utilities.RandomBool(0.5))
                {
                    var items = new List<ToDoCellVM>();
                    // The loop bound is drawn again every time the condition is evaluated, so the
                    // number of sample cells varies between previews.
                    for (var i = 0; i < Constants.Random.Next(2) + 1; i++)
                    {
                        items.Add(new ToDoCellVM());
                    }

                    ToDoItems = new ObservableCollection<ToDoCellVM>(items);
                }

                IsVisible = true;
                ButtonWidth = 85;

                IsComplianceVisible = Utilities.RandomBool(0.5);
                IsPBASJobSearchEffort = Utilities.RandomBool(0.5);
            }
        }

        /// <summary>
        /// Each command property builds a new Command every time a binding reads it. The handlers
        /// are the Open* and PullToRefresh methods below.
        /// </summary>
        public Command OpenToDoListCommand => new Command(OpenToDoList);
        public ICommand OpenToDoDetailsCommand => new Command<ToDoCellVM>(async vm => await OpenToDoDetails(vm));
        public ICommand PullToRefreshCommand => new Command(async () => await PullToRefresh());
        public ICommand NoJobsOfInterstLinkClicked => new Command(OpenCareerProfile);
        /// <summary>
        /// Assigned by FetchDashboard and cleared by Init and the constructor. Null means nothing
        /// usable has been loaded, and DashboardModelChanged then does nothing.
        /// </summary>
        public Dashboard DashboardDataModel { get; private set; }
        public MenuType FlyoutMenuType { get; set; }
        private LoadingState LoadingState { get; set; }
        /// <summary>
        /// False for both a null list and an empty list, so the view can bind to it without a null
        /// check.
        /// </summary>
        public bool HasToDoItems => ToDoItems?.Any() == true;
        public bool HasJobsOfInterest => JobsOfInterest?.Any() == true;
        public int ButtonWidth { get; set; }
        /// <summary>
        /// Each to-do row is counted as 50 units. Three items give 150; a null or empty list gives
        /// 0.
        /// </summary>
        public int ToDoListViewHeight 
            => ((ToDoItems?.Count ?? 0) * 50);
        /// <summary>
        /// These two read the model's availability flags, not the collections. The TipsAndAdvice
        /// and JobsOfInterest setters raise change notifications for them so bindings re-read the
        /// flags after a new model is bound.
        /// </summary>
        public bool IsJobsOfInterestVisible => DashboardDataModel?.IsJobsOfInterestAvailable == true;
        public bool IsTipsAndAdviceVisible => DashboardDataModel?.IsTipsAndAdviceAvailable == true;
        public string AccountDisplayName { get; set;}
        public bool CircumventAuthorization { get; set; }
        public HeaderVM Header { get; set; } = new HeaderVM();
        public GenericBannerVM NudgeBanner { get; set; } = new GenericBannerVM();
        public JobSearchEffortVM JobSearchEffort { get; set; } = new JobSearchEffortVM();
        public PBASJobSearchEffortVM PBASJobSearchEffort { get; set; } = new PBASJobSearchEffortVM();
        public JobSearchReportingOptionsVM JobSearchReportingOptions { get; set; } = new JobSearchReportingOptionsVM();
        public GenericBannerVM JobseekerMessageBanner { get; set; } = new GenericBannerVM();
        public ObservableCollection<FrequentButtonVM> FrequentButtons
        {
            get => _frequentButtons;
            set => SetProperty(ref _frequentButtons, value);
        }
        public ObservableCollection<ToDoCellVM> ToDoItems
        {
            get => _toDoItems;
            set
            {
                // The dependent properties are re-announced only when SetProperty reports that the
                // reference actually changed. Adding to or removing from the existing collection
                // does not pass through here.
                if (SetProperty(ref _toDoItems, value))
                {
                    OnPropertyChanged(nameof(HasToDoItems));
                    OnPropertyChanged(nameof(ToDoListViewHeight));
                }
            }
        }

        public ObservableCollection<JobsOfInterestVM> JobsOfInterest
        {
            get => _jobsOfInterest;
            set
            {
                if (SetProperty(ref _jobsOfInterest, value))
                {
                    OnPropertyChanged(nameof(IsJobsOfInterestVisible));
                    OnPropertyChanged(nameof(HasJobsOfInterest));
                }
            }
        }

        public ObservableCollection<UsefulLinkVM> TipsAndAdvice
        {
            get => _tipsAndAdvice;
            set
            {
                if (SetProperty(ref _tipsAndAdvice, value))
                {
                    OnPropertyChanged(nameof(IsTipsAndAdviceVisible));
                }
            }
        }

        public ComplianceVM Compliance { get; set; } = new ComplianceVM();
        public JobSearchVM JobSearch { get; set; } = new JobSearchVM();
        public AppliedJobsVM AppliedJobs { get; set; } = new AppliedJobsVM();

        public bool IsComplianceVisible
        {
            get => _isComplianceVisible;
            set => SetProperty(ref _isComplianceVisible, value);
        }

        public bool IsToDoItemsVisible
        {
            get => _isToDoItemsVisible;
            set => SetProperty(ref _isToDoItemsVisible, value);
        }

        public bool IsJobSeekerMessageVisible
        {
            get => _isJobSeekerMessageVisible;
            set => SetProperty(ref _isJobSeekerMessageVisible, value);
        }
        
        public bool IsPublicConfiguration
        {
            get => _isPublicConfiguration;
            set => SetProperty(ref _isPublicConfiguration, value);
        }

        public bool IsPBASJobSearchEffort
        {
            get => _isPBASJobSearchEffort;
            set => SetProperty(ref _isPBASJobSearchEffort, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>
        /// Sent (with this page as sender) when IsBusyRefreshing changes; the dashboard child view
        /// models listen for it.
        /// </summary>
        public const string MessageBusyRefreshing = "JobSeekerDashboard.IsBusyRefreshing";

        /// <summary>
        /// While true, the Open* methods and the nudge tap handler return without acting, so
        /// navigation is blocked during a pull-to-refresh.
        /// </summary>
        public bool IsBusyRefreshing
        {
            get => _isBusyRefreshing;
            set => SetProperty(ref _isBusyRefreshing, value);
        }

        /// <summary>
        /// Set to true only after Init has bound a successfully loaded model, so pulling to refresh
        /// stays off until there is data.
        /// </summary>
        public bool IsPullToRefreshEnabled
        {
            get => _isPullToRefreshEnabled;
            set => SetProperty(ref _isPullToRefreshEnabled, value);
        }

        public bool IsJobsAppliedVisible
        {
            get => _isJobsAppliedVisible;
            set => SetProperty(ref _isJobsAppliedVisible, value);
        }

        /// <summary>
        /// Cap on job-of-interest cards shown at once. It is used when the list is built and again
        /// when a dismissed card is replaced.
        /// </summary>
        private int maxJobsOfInterestDisplayed = 2;
        public string JobsOfInterestNoItems
        {
            get => _jobsOfInterestNoItems;
            set => SetProperty(ref _jobsOfInterestNoItems, value);
        }

        /// <summary>
        /// Announces the page to the side menu and subscribes to child events. OnDisappearing
        /// unsubscribes every message subscribed here, and several handlers also unsubscribe
        /// themselves once their banner no longer applies.
        /// </summary>
        public override async Task OnAppearing()
        {
            Log.Verbose("PageVM.PageVM: OnAppearing");

            // tell the side menu that this is a current menu
            MessagingCenter.Send(this, "JobSeekerDashboard.OnAppearing");

            // hook into the events of child VMs
            MessagingCenter.Subscribe<ComplianceVM>(this, "Compliance.OnSubdued", async sender =>
            {
                // Raised when the compliance banner is subdued. The handler records a dismissal
                // for that banner and then refreshes the dashboard.
                Log.Verbose("PageVM.OnAppearing: Compliance.OnSubdued event.");

                // The dismissal needs the banner's resource id and subtype. Without a compliance
                // banner, success stays false and nothing further happens.
                var success = DashboardDataModel?.ComplianceStatus?.ComplianceBanner != null;

                // create the dismissal
                if (success)
                {
                    success = await _dismissalService.CreateDismissal(new Dismissal
                    {
                        DismissalType = "ComplianceStatusBanner_JobSeekerDashboard",
                        ResourceId = DashboardDataModel.ComplianceStatus.ComplianceBanner.ResourceId,
                        DismissalSubType = DashboardDataModel.ComplianceStatus.ComplianceBanner.DismissalSubType
                    });
                }

                if (success)
                {
                    // Unsubscribing before the refresh stops further subdued events from creating
                    // more dismissals while the refresh runs. OnAppearing subscribes again the
                    // next time the page appears.
                    MessagingCenter.Unsubscribe<ComplianceVM>(this, "Compliance.OnSubdued");
                    // Setting the Compliance reason makes Refresh fetch a fresh model instead of
                    // rebinding the one already held.
                    _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Compliance;
                    await Refresh();
                }
            });
            
            MessagingCenter.Subscribe<GenericBannerVM>(this, "GenericBanner.DismissGenericBanner.Nudge", sender =>
            {
                // The cast gives null when the banner holds another kind of model. The banner is
                // then still hidden and the model re-cached, but nothing is removed from Nudges.
                var nudgeMessage = sender.DataModel as NudgeMessage;
                Log.Verbose($"PageVM.OnAppearing: {"GenericBanner.DismissGenericBanner."}.Nudge event for nudge {nudgeMessage?.AppActionLinkType}.");

                // Without a nudge list in the model there is nothing to update, so the banner is
                // left as it is.
                if (sender == null || DashboardDataModel?.Nudges == null)
                    return;

                // Hide the banner and remove the nudge from the model
                sender.IsDismissed = true;
                if (nudgeMessage != null)
                {
                    DashboardDataModel.Nudges.Remove(nudgeMessage);   
                }

                // Re-caching after the removal keeps the stored model in step, so a cached read
                // does not bring the dismissed nudge back.
                _jobseekerService.CacheDashboardModel(DashboardDataModel);

                // if there are no nudges left, we need to rebuilding the entire DashboardModel with fresh data
                var firstNudgeMessage = DashboardDataModel.Nudges.FirstOrDefault();
                // With no nudges left, the handler unsubscribes and sets the Nudges reason so the
                // next Refresh fetches fresh data. Otherwise the banner moves to the next nudge:
                // with three nudges, dismissing the first leaves two, and the new first one is
                // shown.
                if (firstNudgeMessage == null)
                {
                    MessagingCenter.Unsubscribe<GenericBannerVM>(this, "GenericBanner.DismissGenericBanner.Nudge");
                    _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Nudges;
                }
                else
                {
                    // switch the nudge banner on to the next nudge
                    NudgeBanner.GenericBanner = _nudgeService.GetGenericBannerModel(firstNudgeMessage);
                }
                
                // send the tracking event
                _trackService.TrackEvent("Nudge_dismissed", new Dictionary<string, string>
                {
                    {"screen", "Dashboard"},
                    {"nudge_type", $"{nudgeMessage.AppActionLinkType}"}
                });
            });
            
            MessagingCenter.Subscribe<GenericBannerVM>(this, "GenericBanner.GenericBannerTapped.Nudge", sender =>
            {
                var nudgeMessage = sender.DataModel as NudgeMessage;
                if (nudgeMessage == null)
                    return;
                
                // Debounce: a tap during a refresh is ignored, and so is a tap while the
                // process-level cache flag set below, with the provider's OneSecond lifetime, is
                // still present.
                if (IsBusyRefreshing || _cacheProvider.Get<bool>("Dashboard.OpeningNudge", CacheClassification.Process))
                    return;
                    
                _cacheProvider.Set("Dashboard.OpeningNudge", true, _cacheProvider.OneSecond, CacheClassification.Process);
                
                // track event
                _trackService.TrackEvent("Nudge_Tapped", new Dictionary<string, string>
                {
                    {"screen", "Dashboard"},
                    {"nudge_type", $"{nudgeMessage.AppActionLinkType}"}
                });
                
                // The tap is tracked before the nudge is opened, so the analytics event is sent
                // even if opening then navigates away.
                _nudgeService.OpenNudgeMessage(nudgeMessage);
            });
            
            MessagingCenter.Subscribe<JobsOfInterestVM>(this, "JobsOfInterest.OnDismissed", async sender =>
            {
                // Only cards with a positive ID are handled, and only when the model still holds a
                // jobs-of-interest list to remove from.
                if (!(sender?.ID > 0) || DashboardDataModel?.JobsOfInterest == null)
                	return;
                
                // remove it from the VMs and the DashboardModel
                DashboardDataModel.JobsOfInterest.Remove(sender.VacancySearchModel);
                // The model is re-cached right after the removal so a cached read does not show
                // the dismissed job again.
                _jobseekerService.CacheDashboardModel(DashboardDataModel);

                // The card is removed before the refill query runs, so the refill count below
                // already reflects the smaller list.
                JobsOfInterest.Remove(sender);

                // now add another and CMS parse it
                var jobsToAdd = DashboardDataModel.JobsOfInterest
                    .Where(v => !JobsOfInterest.Any(j => v.VacancyId == j.ID))
                    .Take(maxJobsOfInterestDisplayed - JobsOfInterest.Count)
                    .Select(v => new JobsOfInterestVM(v));

                // The refill takes jobs from the model that are not already shown, up to the cap.
                // With a cap of 2 and one card left, Take(1) adds the first unshown vacancy; if
                // the model has no other jobs, nothing is added.
                foreach (var job in jobsToAdd)
                {
                    // Each replacement card is registered and initialised through AddAndInitVMPage
                    // before it appears in the bound list.
                    await AddAndInitVMPage(job, true);
                    JobsOfInterest.Add(job);
                }

                // The JobsOfInterest reason makes the next Refresh fetch a new model instead of
                // rebinding this edited one.
                _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobsOfInterest;
                
                // Changing the collection's contents does not run the JobsOfInterest setter, so
                // HasJobsOfInterest is raised here by hand.
                OnPropertyChanged(nameof(HasJobsOfInterest));
                
                // send tracking event
                _trackService.TrackEvent("JobOfInterest_dismissed", new Dictionary<string, string>
                {
                    {"screen", "Dashboard"}
                });
            });
            
            MessagingCenter.Subscribe<GenericBannerVM>(this, "GenericBanner.DismissGenericBanner.JobseekerMessage", async sender =>
            {
                // Dismisses the jobseeker message banner. Unlike nudges, the banner is not hidden
                // locally; it disappears because the refreshed model no longer carries it.
                Log.Verbose("PageVM.OnAppearing: GenericBanner.DismissGenericBanner.JobseekerMessage event");

                // The dismissal type and resource id come from the model's message, so without a
                // message there is nothing to dismiss.
                if (sender == null || DashboardDataModel?.JobseekerMessage == null)
                    return;

                // DismissedUntil is seven days after the current time. A dismissal at noon on a
                // Monday runs until noon the following Monday.
                var success = await _dismissalService.CreateDismissal(new Dismissal
                {
                    DismissalType = DashboardDataModel.JobseekerMessage.DismissalType,
                    ResourceId = DashboardDataModel.JobseekerMessage.ResourceId,
                    DismissedUntil = DateTimeHelper.CurrentDateTime.AddDays(7)
                });

                if (success)
                {
                    // if the banner is successfully dismissed, force a dashboard refresh so it does not show
                    // the next time around
                    MessagingCenter.Unsubscribe<GenericBannerVM>(this, "GenericBanner.DismissGenericBanner.JobseekerMessage");
                    // Setting the JobseekerMessage reason makes the Refresh below fetch from the
                    // network, so the rebound banner reflects the dismissal.
                    _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobseekerMessage;
                    await Refresh();
                    
                    // send tracking event (the refreshed model may hold no notice any more)
                    _trackService.TrackEvent("JobseekerMessageBanner_dismissed", new Dictionary<string, string>
                    {
                        {"screen", "Dashboard"},
                        {"banner_type", DashboardDataModel.JobseekerMessage?.DismissalType ?? ""}
                    });
                }
            });
        }

        /// <summary>
        /// Mirrors OnAppearing. It sends the matching side-menu message and removes the five event
        /// subscriptions made there.
        /// </summary>
        public override async Task OnDisappearing()
        {
            Log.Verbose("PageVM.PageVM: OnDisappearing");

            // tell the side menu that this is no longer a current menu
            MessagingCenter.Send(this, "JobSeekerDashboard.OnDisappearing");

            // remove event listeners
            MessagingCenter.Unsubscribe<ComplianceVM>(this, "Compliance.OnSubdued");
            MessagingCenter.Unsubscribe<GenericBannerVM>(this, "GenericBanner.DismissGenericBanner.Nudge");
            MessagingCenter.Unsubscribe<JobsOfInterestVM>(this, "JobsOfInterest.OnDismissed");
            MessagingCenter.Unsubscribe<GenericBannerVM>(this, "GenericBanner.DismissGenericBanner.JobseekerMessage");
            MessagingCenter.Unsubscribe<GenericBannerVM>(this, "GenericBanner.GenericBannerTapped.Nudge");
        }

        public override async Task Init()
        {
            // The stopwatch runs even when Init skips its work, so the log line at the end also
            // reports calls made after the first load.
            Utilities.StartStopwatch("PageVMInit");
            
            // Init only does work from the Initial state. Moving to Loading before the
            // first await stops a second call from starting the login and load again.
            if (LoadingState == LoadingState.Initial)
            {
                // Any state other than Initial skips the whole body. Nothing in this class sets
                // the state back to Initial, so later loads go through Refresh.
                LoadingState = LoadingState.Loading;
                // OnCreate is awaited before the authentication check, so the check sees the state
                // after OnCreate completes.
                await _authenticationService.OnCreate();
    
                // The model is cleared before fetching, so a failed fetch leaves it null and the
                // state becomes FailedLoading rather than showing stale data.
                DashboardDataModel = null;
    
                // we need to fetch the DashboardDataModel since we can't tell if it's stale
                if (AuthenticationController.IsAuthenticated)
                {
                    // load it
                    await FetchDashboard();
    
                    // update our state based on the result
                    LoadingState = DashboardDataModel != null
                        ? LoadingState.DataLoaded
                        : LoadingState.FailedLoading;
                }
                else
                {
                    // do not fetch anything, the user is not yet logged in
                    LoadingState = LoadingState.FailedLoading;
                }
    
                // check whether the logged in state allows us to continue
                var canContinue = LoadingState == LoadingState.DataLoaded || LoadingState == LoadingState.FailedLoading;
                // Both branches above end in DataLoaded or FailedLoading, so HandleLoginResult is
                // reached on every first Init.
                if (canContinue)
                {
                    // Only a DataLoaded state returns true here. A load failure or unauthenticated
                    // user shows the error and signs out instead of binding data.
                    canContinue = await HandleLoginResult();
                }

                if (canContinue)
                {
                    // Pull-to-refresh is enabled only on the success path, after HandleLoginResult
                    // has returned true.
                    IsPullToRefreshEnabled = true;

                    // assign data to the VMs
                    await DashboardModelChanged(true);
                }
                
                // if we are authenticated, send them no matter what as they are used by the side menu
                FlyoutMenuType = _menuOverride.GetMenuType();
                // The flyout menu type and the left menu reload run on both the success and the
                // failure path.
                _menuOverride.ReloadLeftNavMenu();
            }
            // StopStopwatch returns the elapsed time as a string, which is written straight into
            // the log message.
            Log.Verbose($"PageVM.Init: StopWatch: Init Method took {Utilities.StopStopwatch("PageVMInit")}");
        }

        /// <summary>
        /// With no pending DashboardCacheUpdateFor reason, or when the user is signed out, Refresh
        /// rebinds the model already held. With a reason, it refetches first. The side menu is
        /// updated in every case.
        /// </summary>
        public override async Task Refresh()
        {
            //Refresh Dashboard Data
            if (_jobseekerService.DashboardCacheUpdateFor != DashboardCacheUpdateFor.None && AuthenticationController.IsAuthenticated)
            {
                // If the fetch returns null, DashboardModelChanged returns early and the controls
                // keep their previous data.
                await FetchDashboard();
            }
            
            // assign data to the VMs
            await DashboardModelChanged(true);
            
            // if we are authenticated, send them no matter what as they are used by the side menu
            FlyoutMenuType = _menuOverride.GetMenuType();
            _menuOverride.ReloadLeftNavMenu();
        }

        /// <summary>
        /// Opens the career profile from the empty jobs-of-interest text. Busy and repeat-tap
        /// checks come first, then tracking, then navigation.
        /// </summary>
        public void OpenCareerProfile()
        {
            if (IsBusyRefreshing || _cacheProvider.Get<bool>("Dashboard.OpeningCareerProfile", CacheClassification.Process))
                return;
                    
            // The flag makes a second tap within the cache lifetime return at the check above
            // instead of opening the screen twice.
            _cacheProvider.Set("Dashboard.OpeningCareerProfile", true, _cacheProvider.OneSecond);

            // track event
            _trackService.TrackEvent("Open career profile JobsOfInterest", new Dictionary<string, string>
            {
                {"screen", "Dashboard"}
            });
                        
            // Navigation goes through a LinkItem whose name selects the target screen.
            _navigateToScreen.StartView(new LinkItem("Profile", "CareerProfile"));
        }

        /// <summary>
        /// Uses the same debounce pattern as OpenCareerProfile, with its own cache key, so opening
        /// one screen does not block taps on the other.
        /// </summary>
        public void OpenToDoList()
        {
            if (IsBusyRefreshing || _cacheProvider.Get<bool>("Dashboard.OpeningTodoList", CacheClassification.Process))
                return;
                    
            _cacheProvider.Set("Dashboard.OpeningTodoList", true, _cacheProvider.OneSecond);

            // track event
            _trackService.TrackEvent("Open todolist", new Dictionary<string, string>
            {
                {"screen", "Dashboard"}
            });
                        
            _navigateToScreen.StartView(new LinkItem("Your tasks to do", "ToDoList"));
        }

        /// <summary>
        /// Debounced like the other Open* methods. Opening the item is left to the controller,
        /// which receives the cell view model as is.
        /// </summary>
        public async Task OpenToDoDetails(ToDoCellVM vm)
        {
            if (IsBusyRefreshing || _cacheProvider.Get<bool>("Dashboard.OpeningTodoDetails", CacheClassification.Process))
                return;

            _cacheProvider.Set("Dashboard.OpeningTodoDetails", true, _cacheProvider.OneSecond);

            await _toDoListController.OpenToDoDetails(vm);
        }

        /// <summary>
        /// Unlike the other Open* methods, this one navigates first and tracks the event
        /// afterwards.
        /// </summary>
        public void OpenInbox()
        {
            if (IsBusyRefreshing || _cacheProvider.Get<bool>("Dashboard.OpeningInbox", CacheClassification.Process))
                return;

            _cacheProvider.Set("Dashboard.OpeningInbox", true, _cacheProvider.OneSecond);

            _navigateToScreen.StartView(new LinkItem("Inbox", "InboxMessages"));

            // track event
            _trackService.TrackEvent("Open jobseekerInbox", new Dictionary<string, string>
            {
                {"screen", "Dashboard"}
            });
        }
        
        /// <summary>
        /// Signing out is done by navigating to the Logout screen entry. HandleLoginResult calls
        /// this after a failed first load.
        /// </summary>
        public void Logout()
        {
            _navigateToScreen.StartView(new LinkItem("Sign Out", "Logout"));
        }

        /// <summary>
        /// Sends the busy message, forces a fetch through Refresh, then clears IsBusyRefreshing and
        /// sends the message again so listeners can read the cleared value.
        /// </summary>
        async Task PullToRefresh()
        {
            Log.Verbose("PageVM.PullToRefresh: User initiated pull to refresh on dashboard, performing refresh");
            MessagingCenter.Send(this, "JobSeekerDashboard.IsBusyRefreshing");

            _trackService.TrackEvent("Dashboard: pull to refresh dashboard");
            // Manual is not None, so a pull-to-refresh always fetches when the user is
            // authenticated.
            _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Manual;
            // Refresh reads the Manual reason set above, so the fetch happens whenever the user is
            // signed in.
            await Refresh();
            IsBusyRefreshing = false;
            MessagingCenter.Send(this, "JobSeekerDashboard.IsBusyRefreshing");
        }
        
        private async Task FetchDashboard()
        {
            // Assigned inside the dialog callback so the elapsed time can be logged after the
            // progress dialog has closed.
            string elapsedTimeFetchingDashboardModel = string.Empty;
            // The fetch runs inside a progress dialog, so the user sees "Loading data..." until
            // the model call returns.
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
            {
                Utilities.StartStopwatch("DashboardLoad");
                
                // useCache false forces a network load; the cached copy is only used by the
                // handlers that edit and re-cache the model.
                DashboardDataModel = await _jobseekerService.GetDashboardDataModelAsync(System.Threading.CancellationToken.None, useCache: false);
                
                elapsedTimeFetchingDashboardModel = Utilities.StopStopwatch("DashboardLoad");
            });
            Log.Verbose($"PageVM.Init: StopWatch: Fetching Dashboard Model took {elapsedTimeFetchingDashboardModel}");
        }

        /// <summary>
        /// Binds every child view model from DashboardDataModel in a fixed order.
        /// callInitOnNewlyCreatedVMs is passed to AddAndInitVMPage for each newly built to-do, tip
        /// and job cell. A null model returns at once and leaves all bindings unchanged.
        /// </summary>
        private async Task DashboardModelChanged(
            bool callInitOnNewlyCreatedVMs = false)
        {
            Log.Verbose("PageVM.DashboardModelChanged: Setting VM data from DashboardModel");
            
            // Returning here also skips the DashboardModel.Loaded message and IsVisible, so a
            // failed first load never marks the page visible.
            if (DashboardDataModel == null)
                return;
            
            // log the message results
            Log.Verbose($"PageVM.Init: We have {DashboardDataModel.InboxTotalMessages} total messages, " +
                        $"{DashboardDataModel.InboxUnReadMessages} unread.");
            
            // assign the header data
            Header.SetHeaderData(DashboardDataModel);
            
            // nudges (notifications) banner
            NudgeBanner.GenericBanner = _nudgeService.GetGenericBannerModel(DashboardDataModel.Nudges?.FirstOrDefault());
            
            //PBAS
            IsPBASJobSearchEffort = DashboardDataModel.IsPBAS;
            
            // The first nudge, or null when there are none, drives the nudge banner. The two
            // effort layouts are exclusive: either the PBAS view model gets the effort data, or
            // the standard effort and reporting-options view models do.
            if (IsPBASJobSearchEffort)
                await PBASJobSearchEffort.SetPBASJobSearchEffort(DashboardDataModel.JobseekerEffort, DashboardDataModel.ReEngagement);
            else
            {
                // assign job search effort data
                JobSearchEffort.SetJobSearchEffort(DashboardDataModel.JobseekerEffort, DashboardDataModel.ReEngagement);

                // assign reporting options data
                JobSearchReportingOptions.SetReportingOptions(DashboardDataModel.JobseekerEffort, DashboardDataModel.ReEngagement);
            }

            // assign data to the ToDo's VM
            await RemoveAllVMPagesByType(typeof(ToDoCellVM));
            
            // To-do cells from the previous binding were removed by type just above. Visibility
            // comes from the model's flag, so the section can show with an empty list.
            IsToDoItemsVisible = DashboardDataModel.IsToDoAvailable;

            if (DashboardDataModel.ToDos?.Any() == true)
            {
                Utilities.StartStopwatch("TodoItemsRendering");
                // The to-do cells are wrapped once here and then registered one by one in the loop
                // below.
                ToDoItems = new ObservableCollection<ToDoCellVM>(
                    DashboardDataModel.ToDos.Select(li => new ToDoCellVM
                    {
                        IsInContrainedView = true,
                        Model = li
                    }));

                foreach (var li in ToDoItems)
                {
                    await AddAndInitVMPage(li, callInitOnNewlyCreatedVMs);
                }
                Log.Verbose($"PageVM.Init: StopWatch: TodoItemsRendering Update took {Utilities.StopStopwatch("TodoItemsRendering")}");
            }
            else
            {
                // An empty collection rather than null, so HasToDoItems is false and the list
                // height is 0.
                ToDoItems = new ObservableCollection<ToDoCellVM>();
            }

            // Public configuration also controls whether the compliance banner and the
            // jobs-of-interest empty text are used below.
            IsPublicConfiguration = DashboardDataModel.IsPublicVoluntaryContentAvailable;
            
            Utilities.StartStopwatch("JobseekerMessage");
            // jobseeker message banner
            JobseekerMessageBanner.GenericBanner = _jobseekerMessageService.GetGenericBannerModel(DashboardDataModel.JobseekerMessage);
            // The banner shows only when the message service turned the model's message into a
            // banner model.
            IsJobSeekerMessageVisible = JobseekerMessageBanner.GenericBanner != null;
            Log.Verbose($"PageVM.Init: StopWatch: JobseekerMessage update took {Utilities.StopStopwatch("JobseekerMessage")}");
            
            // hide the compliance banner if it's no longer wanted
            Utilities.StartStopwatch("ComplianceStatusBanner");
            // Reset to false first, so the compliance banner stays hidden unless every condition
            // below holds on this binding.
            IsComplianceVisible = false;

            if (!IsPublicConfiguration && DashboardDataModel.ComplianceStatus?.ComplianceBanner != null)
            {
                // Shown when the zone is neither Stop nor None, or when a pre-compliance zone
                // other than NA is set. A Stop zone with an NA pre-zone hides it; a Stop zone with
                // any other pre-zone shows it.
                if ((DashboardDataModel.ComplianceStatus.JobSeekerComplianceZone !=
                     JobSeekerComplianceZone.Stop &&
                     DashboardDataModel.ComplianceStatus.JobSeekerComplianceZone !=
                     JobSeekerComplianceZone.None) ||
                    DashboardDataModel.ComplianceStatus.JobSeekerPreComplianceZone !=
                    JobSeekerPreComplianceZone.NA)
                {
                    Compliance.AssignComplianceBanner(
                        DashboardDataModel.ComplianceStatus, DashboardDataModel.ComplianceStatus.ComplianceBanner, DashboardDataModel.ReEngagement, DashboardDataModel.DigitalJobSeekerInfo);
                    IsComplianceVisible = true;
                }
            }

            Log.Verbose($"PageVM.Init: StopWatch: ComplianceStatusBanner Update took {Utilities.StopStopwatch("ComplianceStatusBanner")}");
            
            // Frequent buttons are rebuilt from storage on every binding, so the click-count order
            // reflects the latest stored counts.
            FrequentButtons = new ObservableCollection<FrequentButtonVM>(
                GetFrequentButtons().Select(li => new FrequentButtonVM {Model = li}));
            
            // Tips need both the availability flag and at least one item before any cells are
            // built.
            if (DashboardDataModel.IsTipsAndAdviceAvailable && DashboardDataModel.TipsAndAdvice?.Any() == true)
            {
                TipsAndAdvice = new ObservableCollection<UsefulLinkVM>(
                    DashboardDataModel.TipsAndAdvice.Select(a => new UsefulLinkVM(a)));

                foreach (var li in TipsAndAdvice)
                {
                    await AddAndInitVMPage(li, callInitOnNewlyCreatedVMs);
                }
            }
            
            // Job cards from the previous binding are removed by type before the new list is
            // built, so a refresh does not stack old cards.
            await RemoveAllVMPagesByType(typeof(JobsOfInterestVM));
            // if the page model says new jobs are available
            if (DashboardDataModel?.IsJobsOfInterestAvailable == true && DashboardDataModel.JobsOfInterest?.Any() == true)
            {
                // Select is lazy, so Take builds view models only for the first
                // maxJobsOfInterestDisplayed jobs and no others.
                JobsOfInterest = new ObservableCollection<JobsOfInterestVM>(
                    DashboardDataModel.JobsOfInterest.Select(j => new JobsOfInterestVM(j)).Take(maxJobsOfInterestDisplayed));

                foreach (var li in JobsOfInterest)
                {
                    await AddAndInitVMPage(li, callInitOnNewlyCreatedVMs);
                }
            }
            else
            {
                // An empty collection rather than null, so HasJobsOfInterest is false and the
                // no-items text can show.
                JobsOfInterest = new ObservableCollection<JobsOfInterestVM>();
            }

            IsJobsAppliedVisible = DashboardDataModel.IsJobsAppliedAvailable;
            if (IsJobsAppliedVisible)
            {
                // The applied-jobs count falls back to 0 when the model carries no effort data.
                AppliedJobs.NumberOfJobs = DashboardDataModel.JobseekerEffort?.EffortAppliedFor ?? 0;
            }
            
            // set the empty message for jobs of interest
            // that tell the jobseeker the type of message they need to do to see jobs of interest
            if (IsPublicConfiguration)
            {
                // Called only in public configuration. The flags choose which missing profile
                // parts the empty text names.
                AssignJobsOfInterestEmptyText(
                    !DashboardDataModel.HasLocationsInProfile,   // we want to reverse these, 
                    !DashboardDataModel.HasOccupationsInProfile); // that's why we use '!'
            }
            
            // send the welcome video tracking event
            if (DashboardDataModel?.VideoContentInfo?.Viewed == false &&
                !_cacheProvider.Get<bool>("WelcomeVideoDashboard_Opened", CacheClassification.Process))
            {
                // The flag is set before the awaits below, so a second binding during them does
                // not open the video again.
                _cacheProvider.Set("WelcomeVideoDashboard_Opened", true, _cacheProvider.OneDay);

                _trackService.TrackEvent("Opening welcome video info", new Dictionary<string, string>
                {
                    {"screen", "Dashboard"}
                });
                
                // The CMS content is processed by HtmlHelper before being wrapped, and the wrapped
                // content is serialised into the LinkItem Data for the web page.
                var htmlContent = new HtmlContent
                {
                    Title = "Welcome Video",
                    Content = await HtmlHelper.ParseAndDownloadHtmlForCMSImages(DashboardDataModel.VideoContentInfo.Content)
                };

                // assign the LHS page title and open the new page
                // we first send the request to show the VM itself as a web view
                _navigateToScreen.StartView(new LinkItem
                {
                    Title = "Welcome Video",
                    Name = "XamarinWebPage",
                    Data = JsonConvert.SerializeObject(htmlContent)
                });

                // Each Subscribe is preceded by an Unsubscribe for the same message, so a repeated
                // welcome-video flow leaves only one handler per message.
                MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.NavigatingToUrl");
                MessagingCenter.Subscribe<WebPageVM>(this, "WebView.NavigatingToUrl", sender =>
                {
                    Log.Verbose("JobSeekerDashboardController.MessagingCenter: WebView.NavigatingToUrl event.");

                    // Reaching the video's source URL counts as watched. Both welcome-video
                    // listeners are then removed and the watch event is tracked.
                    if (sender.NavigatedToUrl.Equals(DashboardDataModel?.VideoContentInfo.VideoSourceUrl))
                    {
                        MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.Dismissed");
                        MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.NavigatingToUrl");

                        _trackService.TrackEvent("Welcome video watched", new Dictionary<string, string>
                        {
                            {"screen", "Dashboard"}
                        });
                    }
                });

                // add a listener to send a tracking message if the welcome video is dismissed
                MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.Dismissed");
                // The dismissed listener removes itself on its first event, so it tracks at most
                // one dismissal per subscription.
                MessagingCenter.Subscribe<WebPageVM>(this, "WebView.Dismissed", sender =>
                {
                    Log.Verbose("JobSeekerDashboardController.MessagingCenter: WebView.Dismissed event.");

                    MessagingCenter.Unsubscribe<WebPageVM>(this, "WebView.Dismissed");

                    _trackService.TrackEvent("Welcome video view dismissed", new Dictionary<string, string>
                    {
                        {"screen", "Dashboard"},
                    });
                });

                // The dismissal is recorded through a freshly resolved dismissal service, using
                // the video's resource id and the WelcomeVideo_Dashboard type.
                await IoC.ServiceFactory.Resolve<IDismissalService>().CreateDismissal(new Dismissal
                {
                    ResourceId = DashboardDataModel.VideoContentInfo.ResourceId,
                    DismissalType = "WelcomeVideo_Dashboard"
                });
                // Marking the model as viewed stops this block from running again on a later
                // rebind of the same model.
                DashboardDataModel.VideoContentInfo.Viewed = true;
                // The VideoContentInfo reason makes the next Refresh fetch a model that reflects
                // the dismissal.
                _jobseekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.VideoContentInfo;
            }
            
            // The loaded message and IsVisible come only after every section is bound, so
            // listeners see a complete model.
            MessagingCenter.Send(this, "DashboardModel.Loaded");
            IsVisible = true;
        }

        /// <summary>
        /// Builds the jobs-of-interest empty text. When the profile lacks a location or an
        /// occupation, the text links to the career profile; otherwise it says new jobs will appear
        /// after a refresh.
        /// </summary>
        private void AssignJobsOfInterestEmptyText(bool missingLocation, bool missingOccupation)
        {
            if (missingLocation || missingOccupation)
            {
                // Both missing gives "Location and Occupation", location only gives "Location",
                // and occupation only gives "Occupation".
                var missingAssetText =
                    $"{(missingLocation ? "Location" : string.Empty)}" +
                    $"{(missingOccupation ? (missingLocation ? " and Occupation" : "Occupation") : string.Empty)}";

                // The tab stays empty when both parts are missing, so the link then opens the
                // profile without a firstTab query.
                var tab = string.Empty;
                if (missingLocation && !missingOccupation)
                {
                    tab = "Locations";
                }
                else if (!missingLocation && missingOccupation)
                {
                    tab = "Occupations";
                }

                // The link is the app-navigation preface plus CareerProfile, with
                // "?firstTab=Locations" or "?firstTab=Occupations" added when exactly one part is
                // missing.
                JobsOfInterestNoItems =
                    $"Set up {missingAssetText} in your " +
                    $"<a href='{Constants.HtmlAppPageNavigationPreface}{"CareerProfile"}{(string.IsNullOrEmpty(tab) ? string.Empty : "?firstTab=" + tab)}'>Profile</a>.";
                return;
            }
            
            // Reached when both location and occupation are present in the profile.
            JobsOfInterestNoItems = "When the dashboard is refreshed new Jobs of Interest will appear";
        }
  
        /// <summary>
        /// Builds the frequent-button list. Stored buttons are ordered by click count, highest
        /// first, then filtered by job seeker type, refined by the menu override, and stripped of
        /// items hidden by default.
        /// </summary>
        private List<LinkItem> GetFrequentButtons()
        {
            var items = new List<LinkItem>();

            // A null result from GetAll becomes an empty list, so the loop and the refinement work
            // on an empty set.
            var fbs = _frequentButtonsDAL.GetAll<FrequentButton>()?.OrderByDescending(a => a.Clicks).ToList() 
                      ?? new List<FrequentButton>();
            
            foreach (var fb in fbs)
            {
                // Type "C" job seekers get every stored button; all others get only the ones seeded
                // for every signed-in user.
                if (fb.JobSeekerType == MenuType.ListAuthenticatedUser || DashboardDataModel.JobSeekerType == "C")
                    items.Add(new LinkItem(fb.Name, fb.Action, fb.IconCode, fb.JobSeekerType, fb.Color));
            }

            // The menu override may replace the list, so its return value is assigned back before
            // hidden items are removed.
            items = _menuOverride.RefineLinkItems(items);
            
            // RemoveAll returns the number of removed items, which is only logged.
            var hiddenItemsRemoved = items.RemoveAll(a => a.HiddenByDefault);
            Log.Verbose($"PageVM.GetFrequentButtons: Removed {hiddenItemsRemoved} hidden LinkItems");

            return items;
        }
        
        /// <summary>
        /// Returns true only for DataLoaded. FailedLoading shows the alert and signs out the first
        /// time, then returns false, and any other state also returns false.
        /// </summary>
        private async Task<bool> HandleLoginResult()
        {
            if (LoadingState == LoadingState.FailedLoading)
            {
                if (!displayedNetworkError)
                {
                    // The log names the cause: a null model means the load failed, and otherwise
                    // the user was not authenticated.
                    Log.Verbose(
                        $"PageVM.HandleLoginResult: ***** {(DashboardDataModel == null? "DashboardModel failed to load": "not authenticated")}, " +
                        "Redirecting user to HomeView and cancelling login process, please verify the " +
                        "Dashboard call is returning data and that it parses correctly to the latest DashboardModel object.");

                    await _messageService.DisplayAlertMessageDialogForResult(
                        "Network Error",
                        "Something is not quite right. Please try again later or use mobile-friendly careers-portal.example.", 
                        string.Empty, 
                        "OK");
                    
                    // Sign-out starts after the alert is closed, because the dialog call is
                    // awaited first.
                    Logout();
                    
                    displayedNetworkError = true;
                }
            }
            else if (LoadingState == LoadingState.DataLoaded)
            {
                // track the event; the screen is: "JobSeekerDashboard"
                _trackService.AnalyticsAdditionalProperties[AdditionalAnalyticsType.JobSeekerType] =
                    $"{DashboardDataModel.DigitalJobSeekerInfo.DigitalType}";
                // These analytics properties are set on every successful first load, so later
                // tracked events carry the job seeker type, the service type and level codes, the
                // user role and the correlation id.
                _trackService.AnalyticsAdditionalProperties[AdditionalAnalyticsType.DigitalServiceInfo] =
                    $"{DashboardDataModel.DigitalJobSeekerInfo.DigitalServiceTypeCode}_{DashboardDataModel.DigitalJobSeekerInfo.DigitalServiceLevelCode}";
                _trackService.AnalyticsAdditionalProperties[AdditionalAnalyticsType.UserRole] = MiveliaAuthenticationController.UserRole;
                _trackService.AnalyticsAdditionalProperties[AdditionalAnalyticsType.CorrelationId] = DashboardDataModel.CorrelationId;

                if (!signInEventTracked)
                {
                    // Sent once per instance, guarded by signInEventTracked.
                    _trackService.TrackEvent("sign_in_successful");
                    signInEventTracked = true;
                }
                
                return true;
            }
            return false;
        }
    }
}
