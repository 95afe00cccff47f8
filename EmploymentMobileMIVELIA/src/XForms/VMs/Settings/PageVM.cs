/*
 * Backs a settings page with a PIN-login toggle, a saved-login removal command, an animations
 * switch, job alert settings, push notification categories and a command that re-downloads startup
 * data. OnAppearing loads current values from local settings, the login service and remote
 * services while _suspendUpdates is true, so the property setters that normally save do nothing
 * during the load. After that, each change to a setter or option goes through a small handler that
 * checks the flag and calls SaveJobAlerts, SaveNotifications or SaveAnimations. The two remote
 * saves first build a payload from the current properties and validate it, and they show a dialog
 * instead of saving when validation fails. Notification option changes also arrive through a
 * MessagingCenter subscription that lasts from OnAppearing to OnDisappearing.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Settings
{
    public class PageVM : BaseViewModel
    {
        #region Context
        /// <summary>
        /// True only while OnAppearing is loading. Every change handler returns without saving
        /// while it is set, so values copied from the server are not sent straight back.
        /// </summary>
        private bool _suspendUpdates;
        /// <summary>
        /// Each of these properties resolves its service from ServiceFactory on every access rather
        /// than caching it.
        /// </summary>
        private IOIDCService _iOIDCService => ServiceFactory.Resolve<IOIDCService>();
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IPushNotificationsService _pushNotificationsService => ServiceFactory.Resolve<IPushNotificationsService>();
        private IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        private IAppInitialiserHelper _appInitialiserHelper => ServiceFactory.Resolve<IAppInitialiserHelper>();

        /// <summary>
        /// Used as JobAlertPreface only when the profile has location and occupation codes and job
        /// alert settings have loaded.
        /// </summary>
        private readonly string JobAlertSettingInstruction = "Have the latest jobs that match your preferences sent directly to you.";
        private readonly string NotificationSwitchInstruction = "Select the push notifications you wish to receive.";

        public string AnimationsSwitchInstruction => "Turn animations on or off within the app.";
        public string FetchBootstrapperInstruction => "Clear the apps local data if you cannot see News articles, getting no results in Job Searches or Find a Provider, or you are getting errors logging in.";

        private bool _usePin;
        private string _jobAlertPreface;
        private bool _canSubmitJobAlertSettings;
        private bool _jobAlertsEnabled;

        private ObservableCollection<AdwCode> _jobAlertContactMethods = new ObservableCollection<AdwCode>();
        private ObservableCollection<AdwCode> _jobAlertFrequencies = new ObservableCollection<AdwCode>();

        private AdwCode _selectedJobAlertMethod;
        private AdwCode _selectedJobAlertFrequency;

        private string _notificationPreface;
        private bool notificationsEnabled;
        private ObservableCollection<NotificationOption> _notificationOptions;

        private bool _animationsEnabled;

        /// <summary>
        /// In the designer both flags read true, so every section of the page renders.
        /// </summary>
        public bool IsAuthenticated => DesignMode.IsDesignModeEnabled || AuthenticationController.IsAuthenticated;
        public bool CanForgetLogin => DesignMode.IsDesignModeEnabled || _iOIDCService.HasToken;

        /// <summary>
        /// A new Command is built on every read of these properties. The forget-login command's
        /// CanExecute reads CanForgetLogin at the moment it is queried.
        /// </summary>
        public ICommand TouchForgetLoginCommand => new Command(async () => await ForgetLogin(), () => CanForgetLogin);
        public ICommand TouchUsePinCommand => new Command(() => UsePin = !UsePin);
        public ICommand TouchJobAlertsEnabledCommand => new Command(() => JobAlertsEnabled = !JobAlertsEnabled);
        public ICommand TouchPushNotificationsEnabledCommand => new Command(() => NotificationsEnabled = !NotificationsEnabled);
        public ICommand TouchAnimationsEnabledCommand => new Command(() => AnimationsEnabled = !AnimationsEnabled);
        public ICommand TouchFetchBootstrapperCommand => new Command(async () => await ClearAndFetchBootstrapperSettings());

        /// <summary>
        /// The parameter must be a NotificationOption, and anything else is ignored. The option's
        /// selection is flipped before saving, so the saved payload already holds the new value.
        /// </summary>
        public ICommand TouchPushNotificationOptionEnabledCommand => new Command(async (notificationOption) =>
        {
            if(notificationOption is NotificationOption option)
            {
                option.IsSelected = !option.IsSelected;
                await UpdateNotificationOptions();
            }
        });

        /// <summary>
        /// Only a real change records the tracking event and pushes the value into the login
        /// service. Assigning the same value does nothing.
        /// </summary>
        public bool UsePin
        {
            get => _usePin;
            set
            {
                if (SetProperty(ref _usePin, value))
                {
                    _trackService.TrackEvent("MyGov_PIN_Login", new Dictionary<string, string> { { "screen", "Settings" }, { "pin", value ? "Enabled" : "Disabled" } });
                    _iOIDCService.PINLoginEnabled = value;
                }
            }
        }

        public ObservableCollection<AdwCode> JobAlertContactMethods
        {
            get { return _jobAlertContactMethods; }
            set { SetProperty(ref _jobAlertContactMethods, value); }
        }

        public ObservableCollection<AdwCode> JobAlertFrequencies
        {
            get { return _jobAlertFrequencies; }
            set { SetProperty(ref _jobAlertFrequencies, value); }
        }

        public string JobAlertPreface
        {
            get { return _jobAlertPreface; }
            set { SetProperty(ref _jobAlertPreface, value); }
        }

        public bool CanSubmitJobAlertSettings
        {
            get { return _canSubmitJobAlertSettings; }
            set { SetProperty(ref _canSubmitJobAlertSettings, value); }
        }

        /// <summary>
        /// A change starts a save of every job alert field through JobAlertsEnabled_Changed. The
        /// setter does not await the returned task.
        /// </summary>
        public bool JobAlertsEnabled
        {
            get { return _jobAlertsEnabled; }
            set
            {
                if (SetProperty(ref _jobAlertsEnabled, value))
                    JobAlertsEnabled_Changed();
            }
        }

        /// <summary>
        /// The selected method and the selected frequency each trigger the same full job alert save
        /// when they change outside the initial load.
        /// </summary>
        public AdwCode SelectedJobAlertMethod
        {
            get { return _selectedJobAlertMethod; }
            set
            {
                if (SetProperty(ref _selectedJobAlertMethod, value))
                    JobAlertsMethodChanged();
            }
        }

        public AdwCode SelectedJobAlertFrequency
        {
            get { return _selectedJobAlertFrequency; }
            set
            {
                if (SetProperty(ref _selectedJobAlertFrequency, value))
                    JobAlertsFrequencyChanged();
            }
        }

        /// <summary>
        /// Holds the settings built from the last server response in OnAppearing. Its
        /// NotificationExists flag decides whether the notification options are rebuilt.
        /// </summary>
        private NotificationSettings NotificationSettings { get; set; }

        public string NotificationPreface
        {
            get 
            { 
                return _notificationPreface; 
            }
            set 
            {
                SetProperty(ref _notificationPreface, value);
            }
        }

        /// <summary>
        /// Acts as the master switch. GetNotificationData combines it with every option, so turning
        /// it off saves every category as unregistered.
        /// </summary>
        public bool NotificationsEnabled
        {
            get { return notificationsEnabled; }
            set
            {
                if (SetProperty(ref notificationsEnabled, value))
                    NotificationsEnabled_Changed();
            }
        }

        public ObservableCollection<NotificationOption> NotificationOptions
        {
            get
            {
                return _notificationOptions;
            }
            set
            {
                SetProperty(ref _notificationOptions, value);
            }
        }

        /// <summary>
        /// SaveAnimations stores this locally under "AppAnimationsEnabled", the same key
        /// OnAppearing reads with a default of true.
        /// </summary>
        public bool AnimationsEnabled
        {
            get
            {
                return _animationsEnabled;
            }
            set
            {
                if(SetProperty(ref _animationsEnabled, value))
                {
                    Animations_Changed();
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The constructor only does work in the designer, where it fills the page with random
        /// sample values. At run time all values come from OnAppearing.
        /// </summary>
        public PageVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                CanSubmitJobAlertSettings = Utilities.RandomBool(0.5);
                NotificationsEnabled = Utilities.RandomBool(0.5);
                AnimationsEnabled = Utilities.RandomBool(0.5);
                JobAlertsEnabled = Utilities.RandomBool(0.5);

                if (JobAlertsEnabled)
                {
                    var methods = new List<string>() { "Both", "Email", "Jobsearch Inbox" };
                    JobAlertContactMethods = new ObservableCollection<AdwCode>(methods.Select(a => new AdwCode { Description = a }));
                    SelectedJobAlertMethod = Utilities.RandomBool(0.5) ? Utilities.RandomEntryFromList(JobAlertContactMethods) : null;

                    var frequencies = new List<string>() { "Daily", "Twice Weekly", "Weekly" };
                    JobAlertFrequencies = new ObservableCollection<AdwCode>(frequencies.Select(a => new AdwCode { Description = a }));
                    SelectedJobAlertFrequency = Utilities.RandomBool(0.5) ? Utilities.RandomEntryFromList(JobAlertFrequencies) : null;
                }

                if (NotificationsEnabled)
                {
                    var categories = new List<string>() { "Employer Message", "Job Alert" };
                    NotificationOptions = new ObservableCollection<NotificationOption>(categories.Select(a => new NotificationOption { Title = a, IsSelected = Utilities.RandomBool(0.5)}));
                }
            }
        }
        #endregion

        #region Event Handlers
        public async override Task OnAppearing()
        {
            // These two assignments run before _suspendUpdates is set. If a loaded value differs
            // from the current one, the normal handlers run and write the same value back,
            // tracking events included.
            AnimationsEnabled = _appSettingsService.Get("AppAnimationsEnabled", true);

            UsePin = _iOIDCService.PINLoginEnabled;
            // Raised by hand because IsAuthenticated is computed and has no setter to notify
            // bindings.
            OnPropertyChanged(nameof(IsAuthenticated));

            // Signed-out users get only the local settings. The remote loading and the
            // MessagingCenter subscription are both skipped.
            if (!IsAuthenticated)
                return;

            // Must be set before any remote value is assigned below and cleared at the end, or
            // each assignment would start a save.
            _suspendUpdates = true;

            _messageService.ShowProgress("Loading");

            // A default token, which is never cancelled, is passed to both remote settings loads.
            var cancellationToken = new CancellationToken();

            // Both lists are cleared and refilled in place rather than replaced, so bound pickers
            // keep the same collection instances.
            JobAlertContactMethods.Clear();
            var jacs = await _adwService.GetAdwCodes("JAM", true, true);
            if (jacs != null && jacs.Any())
            {
                foreach (var jam in jacs)
                    JobAlertContactMethods.Add(jam);
            }

            JobAlertFrequencies.Clear();
            var jafs = await _adwService.GetAdwCodes("JAF", true, true);
            if (jafs != null && jafs.Any())
            {
                foreach (var frequency in jafs)
                    JobAlertFrequencies.Add(frequency);
            }

            var jobAlertSettings = await _jobSeekerService.GetJobAlertSettingsAsync(cancellationToken);
            var profile = await _jobSeekerService.GetJobseekerProfile();
            // Only an empty, non-null code list counts as missing. A null profile or list makes
            // ?.Any() null, and null == false is false, so the check falls through to the settings
            // check.
            if (profile?.LocationCodes?.Any() == false || profile?.OccupationCodes?.Any() == false)
            {
                // With empty location codes and non-empty occupation codes, findings is "Location"
                // and pageName is "Locations". With both empty, findings is "Location and
                // Occupation" and pageName stays empty, so the link carries no firstTab query.
                var findings = string.Concat(profile?.LocationCodes?.Any() == false ? "Location" : string.Empty, profile?.OccupationCodes?.Any() == false ? (profile?.LocationCodes?.Any() == false ? " and Occupation" : "Occupation") : string.Empty);
                var pageName = string.Empty;
                if (profile?.LocationCodes?.Any() == false && profile?.OccupationCodes?.Any() != false)
                    pageName = "Locations";
                else if (profile?.LocationCodes?.Any() != false && profile?.OccupationCodes?.Any() == false)
                    pageName = "Occupations";
                // The preface embeds an anchor whose href is
                // Constants.HtmlAppPageNavigationPreface followed by the CareerProfile page name
                // and, optionally, the tab to open first.
                JobAlertPreface = $"{findings} needs to be set to before changing Job Alerts, please enter the missing details into your <a href='{Constants.HtmlAppPageNavigationPreface}CareerProfile{(string.IsNullOrEmpty(pageName) ? string.Empty : $"?firstTab={pageName}")}'>Profile</a>.";
            }
            else if (jobAlertSettings == null)
                JobAlertPreface = "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.";
            else
            {
                // Only this branch enables submitting. In the other two branches
                // CanSubmitJobAlertSettings keeps its previous value.
                JobAlertPreface = JobAlertSettingInstruction;
                CanSubmitJobAlertSettings = true;

                JobAlertsEnabled = jobAlertSettings.JobAlertEnabled;

                // Empty stored values fall back to the codes "I" and "W" before matching. If no
                // downloaded code matches, the selection stays as it was.
                if (string.IsNullOrEmpty(jobAlertSettings.JobAlertMethod))
                    jobAlertSettings.JobAlertMethod = "I";
                foreach (var method in JobAlertContactMethods)
                {
                    // This still runs under _suspendUpdates, so selecting here does not trigger a
                    // save.
                    if (method.Code.Equals(jobAlertSettings.JobAlertMethod))
                    {
                        SelectedJobAlertMethod = method;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(jobAlertSettings.JobAlertFrequency))
                    jobAlertSettings.JobAlertFrequency = "W";
                foreach (var frequency in JobAlertFrequencies)
                {
                    if (frequency.Code.Equals(jobAlertSettings.JobAlertFrequency))
                    {
                        SelectedJobAlertFrequency = frequency;
                        break;
                    }
                }
            }

            var response = await _pushNotificationsService.GetNotificationSettingsAsync(AppMetaData.Current.AppId, cancellationToken);
            // A response of two categories with one registered gives NotificationExists and
            // NotificationEnabled both true. A null or empty response gives NotificationExists
            // false, and NotificationsEnabled and the options below keep their previous contents.
            NotificationSettings = ProcessResponse(response);
            NotificationPreface = NotificationSwitchInstruction;
            if (NotificationSettings.NotificationExists)
            {
                NotificationsEnabled = NotificationSettings.NotificationEnabled;

                NotificationOptions = new ObservableCollection<NotificationOption>();

                // Options are built only for categories found both in the downloaded related codes
                // and in the server response. The title comes from the downloaded description and
                // the code from the server entry.
                var categories = await GetNotificationCategories();
                foreach (var category in categories)
                {
                    // FirstOrDefault returns null when the server has no entry for a downloaded
                    // category, and that category is then skipped.
                    var notificationCategory = NotificationSettings.NotificationCategories.FirstOrDefault(c => c.CategoryCode == category.Code);
                    if (notificationCategory == null)
                        continue;
                    NotificationOptions.Add(new NotificationOption { AdwCode = notificationCategory.CategoryCode, Title = category.Description, IsSelected = notificationCategory.CategoryRegistered });
                }
            }

            // Any NotificationOption sending this message triggers a save of the whole
            // notification set. OnDisappearing removes the subscription.
            MessagingCenter.Subscribe<NotificationOption>(this, "Settings.NotificationOptionChangedSelection", async sender =>
            {
                await UpdateNotificationOptions();
            });

            _messageService.HideProgress();

            // Cleared only after every remote value has been assigned. From here on, property
            // changes save.
            _suspendUpdates = false;
        }
        
        public async override Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<NotificationOption>(this, "Settings.NotificationOptionChangedSelection");
        }

        /// <summary>
        /// The three _Changed handlers return false while loading and true after the save has run.
        /// The setters that call them ignore the result.
        /// </summary>
        private async Task<bool> NotificationsEnabled_Changed()
        {
            if(_suspendUpdates)
                return false;

            await SaveNotifications();
            return true;
        }

        private async Task<bool> JobAlertsEnabled_Changed()
        {
            if (_suspendUpdates)
                return false;

            await SaveJobAlerts();
            return true;
        }

        private async Task<bool> Animations_Changed()
        {
            if (_suspendUpdates)
                return false;

            await SaveAnimations();
            return true;
        }

        /// <summary>
        /// Shared by the option command and the MessagingCenter handler, and it saves every option,
        /// not only the one that changed.
        /// </summary>
        private async Task UpdateNotificationOptions()
        {
            if (_suspendUpdates)
                return;
            await SaveNotifications();
        }

        private async Task JobAlertsMethodChanged()
        {
            if (_suspendUpdates)
                return;
            await SaveJobAlerts();
        }

        private async Task JobAlertsFrequencyChanged()
        {
            if (_suspendUpdates)
                return;
            await SaveJobAlerts();
        }

        /// <summary>
        /// After deregistering, CanForgetLogin is announced again so bindings re-read the token
        /// state.
        /// </summary>
        private async Task ForgetLogin()
        {
            Log.Verbose("PageVM.ForgetLogin");
            _trackService.TrackEvent("UnRegister", new Dictionary<string, string> { { "screen", "Settings" } });
            await _iOIDCService.DeRegister();
            OnPropertyChanged(nameof(CanForgetLogin));
        }

        private async Task SaveAnimations()
        {
            Log.Verbose("PageVM.SaveAnimations");
            _trackService.TrackEvent("SaveAnimations", new Dictionary<string, string> { { "screen", "Settings" }, { "enabled", $"{AnimationsEnabled}" } });
            _appSettingsService.Set<bool>("AppAnimationsEnabled", AnimationsEnabled);
        }

        /// <summary>
        /// When alerts are disabled, method and frequency are sent as empty strings whatever is
        /// selected. When alerts are enabled, a missing selection or code also becomes an empty
        /// string.
        /// </summary>
        private async Task SaveJobAlerts()
        {
            var settings = new JobAlertSettings
            {
                JobAlertEnabled = JobAlertsEnabled,
                JobAlertMethod = !JobAlertsEnabled || string.IsNullOrEmpty(SelectedJobAlertMethod?.Code) ? string.Empty : SelectedJobAlertMethod.Code,
                JobAlertFrequency = !JobAlertsEnabled || string.IsNullOrEmpty(SelectedJobAlertFrequency?.Code) ? string.Empty : SelectedJobAlertFrequency.Code
            };

            // A failed validation has already shown its own dialog. Nothing is sent, and the
            // switch or selection stays as the user set it.
            if (await ValidateJobAlertSettings(settings))
            {
                try
                {
                    // The service call and its tracking event run inside the progress dialog. Any
                    // exception raised there is shown as an error dialog with its message.
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Sending ...", async () =>
                    {
                        await _jobSeekerService.SaveJobAlertSettingsAsync(settings);
                        _trackService.TrackEvent("Save JobAlert settings", new Dictionary<string, string> { { "screen", "Settings" } });
                    });
                }
                catch (Exception ex)
                {
                    _messageService.DisplayAlertMessageDialog("Error", ex.Message, false);
                }
            }
        }

        private async Task SaveNotifications()
        {
            // The payload is built from the current properties, so the save always sends every
            // option, not just the changed one.
            var data = GetNotificationData();

            if (ValidateNotificationSettings(data))
            {
                try
                {
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Sending ...", async () =>
                    {
                        await _pushNotificationsService.SaveNotificationSettingsAsync(data.NotificationCategories, AppMetaData.Current.AppId);
                        _trackService.TrackEvent("Save PushNotification settings", new Dictionary<string, string> { { "screen", "Settings" } });
                    });
                }
                catch (Exception ex)
                {
                    _messageService.DisplayAlertMessageDialog("Error", ex.Message, false);
                }
            }
        }

        private async Task<List<AdwCode>> GetNotificationCategories()
        {
            var categories = new List<AdwCode>();

            // Profile types other than Private and Public leave the list empty, so no notification
            // options are built. Codes for which IsTransitionNotification returns true are removed
            // from the result.
            switch (MiveliaAuthenticationController.JobSeekerProfile)
            {
                case JobSeekerProfileType.Private:
                    categories = await _adwService.GetRelatedCodes("JSNC", "PRI", false, true, true);
                    break;

                case JobSeekerProfileType.Public:
                    categories = await _adwService.GetRelatedCodes("JSNC", "PUB", false, true, true);
                    break;
            }
            return categories.Where(a => !MIVELIANotification.IsTransitionNotification(a.Code)).ToList();
        }

        private NotificationSettings GetNotificationData()
        {
            var data = new NotificationSettings
            {
                NotificationEnabled = NotificationsEnabled
            };

            var notificationCategories = new List<NotificationCategory>();
            // A null or empty NotificationOptions gives an empty category array, never a null one,
            // and null entries in the collection are skipped.
            if (NotificationOptions?.Any() == true)
            {
                foreach (var option in NotificationOptions)
                {
                    if (option != null)
                    {
                        var selection = new NotificationCategory
                        {
                            CategoryCode = option.AdwCode,
                            CategoryRegistered = NotificationsEnabled && option.IsSelected
                        };
                        notificationCategories.Add(selection);
                    }
                }
            }

            data.NotificationCategories = notificationCategories.ToArray();
            return data;
        }

        /// <summary>
        /// NotificationEnabled is derived, because the response carries only categories: it is true
        /// when at least one returned category is registered.
        /// </summary>
        private NotificationSettings ProcessResponse(List<NotificationCategory> response)
        {
            return new NotificationSettings
            {
                NotificationExists = response?.Any() == true,
                NotificationEnabled = response?.Any(c => c.CategoryRegistered) == true,
                NotificationCategories = response?.ToArray()
            };
        }

        private async Task ClearAndFetchBootstrapperSettings()
        {
            // The result state alone decides which message, if any, the user sees.
            var result = await _appInitialiserHelper.ReDownloadStartupData();
            var message = string.Empty;
            // Any state not listed leaves the message empty, so no dialog appears.
            switch (result)
            {
                case StartupDataDownloadState.DownloadedAndVerified:
                // Downloaded (without a new verification) is reported to the user the same.
                case StartupDataDownloadState.Downloaded:
                    message = "Data has been cleared and refreshed, please check if News articles are present and Job searches or Provider searches are working now.";
                    break;
                case StartupDataDownloadState.FailedAppVerification:
                    message = "Data has been cleared but something went wrong, can you please close and restart the app or try the website at https://jobsearch.gov.au for now.";
                    break;
                case StartupDataDownloadState.ListeningForNetworkStateChange:
                    message = "Data has been cleared, could you please change between WiFi or your mobile internet to trigger a network change then check if News articles are present and Job searches or Provider searches are working now.";
                    break;
            }
            if(!string.IsNullOrEmpty(message))
                _messageService.DisplayAlertMessageDialog("Information", message, false);
        }

        private bool ValidateNotificationSettings(NotificationSettings dataInput)
        {
            var isValidInput = true;
            var invalidMessage = String.Empty;

            // With notifications enabled and two options both unselected, no category is
            // registered, so the message shows and nothing is saved. An empty option list fails
            // the same way. With notifications disabled the input is always valid, so every
            // category is saved as unregistered.
            if(dataInput.NotificationEnabled)
            {
                if (!dataInput.NotificationCategories.Any(c => c.CategoryRegistered))
                {
                    invalidMessage = "Please select at least one push notification category, or push notifications will be disabled.";
                    isValidInput = false;
                }
            }

            if (!isValidInput)
            {
                _messageService.DisplayAlertMessageDialog("Information", invalidMessage, false);
            }
            return isValidInput;
        }

        /// <summary>
        /// Only an enabled alert is checked, and only for the email requirement. A null dataInput
        /// or a null job seeker result counts as valid.
        /// </summary>
        private async Task<bool> ValidateJobAlertSettings(JobAlertSettings dataInput)
        {
            var isValid = true;

            if (dataInput != null)
            {
                if (dataInput.JobAlertEnabled)
                {
                    var jobSeeker = await _jobSeekerService.GetJobSeekerDetails();
                    if (jobSeeker != null)
                    {
                        if (string.IsNullOrEmpty(jobSeeker.EmailAddress))
                        {
                            // When the account has no email address, the method codes "E" and "B"
                            // are rejected with an error dialog, and other codes pass.
                            // SaveJobAlerts never passes a null method, because it uses an empty
                            // string instead.
                            if ((!string.IsNullOrWhiteSpace(dataInput.JobAlertMethod) && dataInput.JobAlertMethod.Equals("E")) || dataInput.JobAlertMethod.Equals("B"))
                            {
                                isValid = false;
                                _messageService.DisplayAlertMessageDialog("Error", "To receive job alerts via email, you need to add an email address to your JobSearch account. Sign in to jobactive.gov.au to update your JobSearch account.", false);
                            }
                        }
                    }
                }
            }

            return isValid;
        }
        #endregion
    }
}
