/*
 * Prepares the app at startup. It seeds the local databases and sets menu defaults, then, if the
 * device and back end are reachable and settings are not yet updated, checks the client version
 * under a progress dialog, refreshes downloaded-file timestamps and loads job-search regions.
 * Authentication is configured last in every case. Whether data has been downloaded is read from
 * AppMetaData.Current.UpdatedSettings, which VerifyApplication clears and sets again only after it
 * applies server settings. While no data is downloaded, a connection-state listener is attached so
 * a later connection change retries the download, and it is detached once data exists.
 * ReDownloadStartupData resets both flags to force a fresh attempt and tracks the outcome.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public class BaseAppInitialiserHelper
    {
        /// <summary>
        /// Each access calls ServiceFactory.Resolve; no service is stored in a field.
        /// </summary>
        protected IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();

        protected IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        private IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();

        private IConnectivityService _connectivityService => ServiceFactory.Resolve<IConnectivityService>();

        private ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();

        private ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();

        /// <summary>
        /// Records whether ConnectionState_ConnectionStateChange is subscribed, so the handler is
        /// attached at most once and removed only when attached.
        /// </summary>
        private bool _addedConnectionStateListener;
        /// <summary>
        /// Set when the version check returns no response, so that download skips file and region
        /// loading; cleared at the start of each version check.
        /// </summary>
        private bool _connectionError;
        /// <summary>
        /// A null AppMetaData.Current counts as not downloaded.
        /// </summary>
        private bool _hasDataDownloaded => AppMetaData.Current?.UpdatedSettings ?? false;

        /// <summary>
        /// Prefers the top-most view's form context and falls back to its view; SetupServices uses
        /// this view's type to find the template assembly.
        /// </summary>
        protected IBaseView View { get => (IBaseView)_topMostViewService.FormContext ?? _topMostViewService.view; }
        public LinkItem RedirectView { get; set; }

        /// <summary>
        /// Each phase has its own try, so a setup failure is logged without blocking the download
        /// attempt, and authentication is set up in finally whatever the download outcome.
        /// </summary>
        public async Task InitializeData()
        {
            try
            {
                AuthenticationController.AuthenticateUsingOIDCService = true; // true uses OIDC service else use Adal
                Constants.LeftNav_SignIn_PageName = "JobSeekerDashboard";

                SetupSqlLite();
                SetupServices();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "BaseAppInitialiserHelper.InitializeData: Initial Setup");
            }
            try
            {
                await DownloadStartupDataOnceIfOnline();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "BaseAppInitialiserHelper.InitializeData: DownloadStartupDataOnceIfOnline");
            }
            finally
            {
                SetupAuthentication();
            }
        }

        protected virtual void SetupServices()
        {
            Log.Verbose("BaseAppInitialiserHelper.SetupServices");
            // Menu defaults come from the assembly holding the current view's template.
            MenuService.SetDefault(Utilities.GetViewTemplateAssembly(View.GetType()));
        }

        /// <summary>
        /// async void because it is an event handler, so it logs the download's exceptions itself.
        /// </summary>
        private async void ConnectionState_ConnectionStateChange(object connectionState)
        {
            Log.Verbose("BaseAppInitialiserHelper.ConnectionState_ConnectionStateChange");
            try
            {
                await DownloadStartupDataOnceIfOnline();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "BaseAppInitialiserHelper.ConnectionState_ConnectionStateChange");
            }
        }

        /// <summary>
        /// Forces a new attempt by clearing the downloaded flag and the listener, so
        /// DownloadStartupDataOnceIfOnline neither skips the download nor sees an old subscription.
        /// Example: offline here, the download returns NA and the listener branch reattaches the
        /// handler, giving ListeningForNetworkStateChange; online with settings returned, it gives
        /// DownloadedAndVerified and no listener.
        /// </summary>
        public async Task<StartupDataDownloadState> ReDownloadStartupData()
        {
            // Captured before the reset so the tracked event shows the state going in; the after
            // values are added once the attempt returns.
            var trackingData = new Dictionary<string, string>
            {
                { "Current_AppName", AppMetaData.Current?.AppName ?? "" },
                { "Current_OS", $"{ AppMetaData.Current?.OS }" },
                { "Current_ApplicationVersionForHydra", AppMetaData.Current?.ApplicationVersionForHydra ?? "" },
                { "data_was_downloaded", $"{_hasDataDownloaded}" },
                { "connection_state_listener_attached", $"{_addedConnectionStateListener}" }
            };
            if (_hasDataDownloaded)
            {
                AppMetaData.Current.UpdatedSettings = false;
            }
            if (_addedConnectionStateListener)
            {
                _connectivityService.ConnectionState.ConnectionStateChange -= ConnectionState_ConnectionStateChange;
                _addedConnectionStateListener = false;
            }
            // Connectivity error messages are suppressed only around this one attempt.
            _connectivityService.HideErrorMsg = true;
            var downloadState = await DownloadStartupDataOnceIfOnline();
            _connectivityService.HideErrorMsg = false;

            trackingData.Add("has_data_after", $"{_hasDataDownloaded}");
            trackingData.Add("has_listening_for_connection_state_after", $"{_addedConnectionStateListener}");
            trackingData.Add("download_state", $"{downloadState}");
            _trackService.TrackEvent("redownloadstartupdata", trackingData);
            return downloadState;
        }

        /// <summary>
        /// The first state set wins: the download block sets one, and the branches below only
        /// replace NA through SetDownloadState. Example: verification passes but the response has
        /// no settings, so UpdatedSettings stays false; the first branch then attaches the listener
        /// yet the result stays DownloadedAndVerified.
        /// </summary>
        public async Task<StartupDataDownloadState> DownloadStartupDataOnceIfOnline()
        {
            var downloadState = StartupDataDownloadState.NA;
            Log.Verbose("DeviceInitialiser.DownloadStartupDataOnceIfOnline");
            // Once data is downloaded no network checks run, and the back-end check is awaited
            // only when the device reports online.
            var isOnline = !_hasDataDownloaded && _connectivityService.IsDeviceOnline;
            if (isOnline)
            {
                isOnline = await _connectivityService.IsBackEndAvailable(true);
            }
            if (isOnline)
            {
                await _messageService.ExecuteTaskWithProgressDialogAsync("Loading", "Initialising ...", async () =>
                {
                    var verified = await VerifyApplication();
                    if (verified)
                    {
                        await UpdateFileStorage();
                        await LoadRegionsForJobSearch();
                        // _connectionError means the version check got no response; verification
                        // still passes but file and region loading were skipped, so the state
                        // reports listening rather than downloaded.
                        downloadState = _connectionError ? StartupDataDownloadState.ListeningForNetworkStateChange : StartupDataDownloadState.DownloadedAndVerified;
                    }
                    else
                    {
                        downloadState = StartupDataDownloadState.FailedAppVerification;
                    }
                });
                Log.Verbose($"BaseAppInitialiserHelper.DownloadStartupDataOnceIfOnline: isDataDownloaded: {_hasDataDownloaded}");
            }
            //download data on startup if not currently downloaded and havent added listener yet
            if (!_hasDataDownloaded && !_addedConnectionStateListener)
            {
                Log.Verbose("BaseAppInitialiserHelper.DownloadStartupDataOnceIfOnline: Set connectivityService.OnReconnectAction");
                // This subscription and the event handler below are set once per cycle of the
                // flag, which the next lines set.
                _connectivityService?.SubscribeToPlatformReconnectionAction();
                //Re-check device is online when app becomes active,
                //if it is then re-download start up data in download data in ConnectionState_ConnectionStateChange
                _connectivityService.ConnectionState.ConnectionStateChange += ConnectionState_ConnectionStateChange;
                _addedConnectionStateListener = true;
                downloadState = SetDownloadState(downloadState, StartupDataDownloadState.ListeningForNetworkStateChange);
            }
            else if (_hasDataDownloaded && _addedConnectionStateListener)
            {
                // Data now exists, so the handler is removed and the flag cleared, which lets a
                // later reset attach it again.
                Log.Verbose("BaseAppInitialiserHelper.DownloadStartupDataOnceIfOnline: Completed waiting for a connection event and downloaded data, removing ConnectionState listener");
                _connectivityService.ConnectionState.ConnectionStateChange -= ConnectionState_ConnectionStateChange;
                _addedConnectionStateListener = false;
                downloadState = SetDownloadState(downloadState, StartupDataDownloadState.Downloaded);
            }
            else if (!_hasDataDownloaded && _addedConnectionStateListener)
            {
                // A listener from an earlier call is still waiting; only the reported state
                // changes.
                downloadState = SetDownloadState(downloadState, StartupDataDownloadState.ListeningForNetworkStateChange);
            }
            return downloadState;
        }
        /// <summary>
        /// Example: DownloadedAndVerified with ListeningForNetworkStateChange stays
        /// DownloadedAndVerified, while NA with Downloaded becomes Downloaded.
        /// </summary>
        private StartupDataDownloadState SetDownloadState(StartupDataDownloadState downloadState, StartupDataDownloadState newDownloadState)
        {
            //only overwrite downloadState if the current state is NA
            return downloadState == StartupDataDownloadState.NA ? newDownloadState : downloadState;
        }

        /// <summary>
        /// The two seeding steps are wrapped separately so a failure in one still lets the other
        /// run.
        /// </summary>
        private void SetupSqlLite()
        {
            try
            {
                var seedDB = new SeedDB();
                // Seeding runs only when CheckDBsHaveData reports the databases empty.
                if (!seedDB.CheckDBsHaveData())
                {
                    seedDB.InitiliseDBs(true);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "BaseAppInitialiserHelper.SetupSqlLite: Exception initilising SeedDB");
            }
            try
            {
                _adwService.CheckAndCreateSeedDb();
            }
            catch (Exception e)
            {
                Log.Error(e, "BaseAppInitialiserHelper.SetupSqlLite: Exception initilising AdwService");
            }
        }

        /// <summary>
        /// Called from InitializeData's finally, so this configuration happens even when setup or
        /// download failed.
        /// </summary>
        private void SetupAuthentication()
        {
            AuthenticationController.PushNotificationEnabled = true;
            AuthenticationController.NonAuthenticationHomePage = Constants.LandingPageLinkItemName;
            AuthenticationController.CustomAuthenticationExtension = new MiveliaAuthenticationController();
            AdalService.SetupAdalSettings();
        }

        /// <summary>
        /// Returns whether the app should keep loading. A null version response is treated as a
        /// connection error and still returns true. Settings are applied only when loading
        /// continues and the response carries them; a locked or declined version stores no settings
        /// and leaves UpdatedSettings false.
        /// </summary>
        private async Task<bool> VerifyApplication()
        {
            var continueLoadingApp = true;

            // Cleared first so the downloaded flag becomes true again only if this run applies
            // settings.
            AppMetaData.Current.UpdatedSettings = false;
            _connectionError = false;
            var clientVersion = await ServiceFactory.Resolve<ISystemService>().CheckClientVersion(AppMetaData.Current.AppName, AppMetaData.Current.OS, AppMetaData.Current.ApplicationVersionForHydra);
            if (clientVersion == null)
            {
                _connectionError = true;
                return continueLoadingApp;
            }
            if (!string.IsNullOrEmpty(clientVersion.TargetUrl))
            {
                // 'api/' is appended directly, so the TargetUrl needs its trailing '/'. The
                // recursive call repeats the whole check against the new address and keeps going
                // while responses give a TargetUrl.
                AppMetaData.Current.BaseServiceUri = clientVersion.TargetUrl + "api/";
                return await VerifyApplication();
            }

            var message = clientVersion.Message;
            // A locked version offers only Update and stops loading whatever is chosen. An
            // outdated unlocked version lets the user choose, and a true result stops loading so
            // the store link can be used.
            if (clientVersion.Lock)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "Sorry, you need to update this app before you can continue using it.";
                }

                await _messageService.DisplayAlertMessageDialogForResult("New app version available", message, string.Empty, "Update");

                continueLoadingApp = false;
            }
            else if (!clientVersion.Current)
            {

                if (string.IsNullOrEmpty(message))
                {
                    message = "Update this application now?";
                }

                var okUpdate = await _messageService.DisplayAlertMessageDialogForResult("New app version available", message, "Yes", "No");

                continueLoadingApp = !okUpdate;
            }
            else if (!string.IsNullOrEmpty(message))
            {
                // A current version with a message shows it for information only; loading
                // continues.
                await _messageService.DisplayAlertMessageDialogForResult("", message, string.Empty, "OK");
            }

            if (!continueLoadingApp)
            {
                // Uses the server's store link when given, otherwise a fixed link chosen by OS,
                // and exposes it through RedirectView as the link name.
                var appStoreUrl = !string.IsNullOrEmpty(clientVersion.AppStoreUrl) ?
                    clientVersion.AppStoreUrl :
                    AppMetaData.Current.OS == ClientOperatingSystem.Android ?
                        "market://details?id=com.example.jobapp" :
                        "https://itunes.apple.com/app/id000000000";
                RedirectView = new LinkItem { Name = appStoreUrl };
            }

            if (continueLoadingApp && clientVersion.Settings != null)
            {
                foreach (var setting in clientVersion.Settings)
                {
                    // Null entries are skipped so the remaining settings are still stored.
                    if (setting == null)
                        continue;
                    _appSettingsService.Set(setting.Key, setting.Value);
                }

                // Read back after every received setting is stored, so a JobActiveUrl sent in this
                // response is picked up.
                AppMetaData.Current.JobActiveUrl = _appSettingsService.Get<string>("JobActiveUrl");
                // This is the flag _hasDataDownloaded reads, which ends the download-once cycle.
                AppMetaData.Current.UpdatedSettings = true;

                // Runs only on this path, after the new settings are stored.
                ServiceFactory.Resolve<LocalDB.OIDCDAL>().UpdateAndPreserveToken();
                var oidcService = ServiceFactory.Resolve<IOIDCService>();
                oidcService.SetEnvironmentConfiguration();
            }

            return continueLoadingApp;
        }

        /// <summary>
        /// Asks for files newer than the stored FileLastCheckTime and moves that time to the
        /// server's timestamp. Matching local DownloadFile records are stamped with it, and names
        /// with no local record are ignored. Returns the reported names, or null when skipped,
        /// unanswered or empty.
        /// </summary>
        private async Task<string[]> UpdateFileStorage()
        {
            if (!_connectionError)
            {
                var lastFileCheck = _appSettingsService.Get<DateTime>("FileLastCheckTime");
                var fileStorage = await ServiceFactory.Resolve<IFileStorageService>().GetNewFiles(AppMetaData.Current.AppName, AppMetaData.Current.ApplicationVersionForHydra, lastFileCheck);
                var db = ServiceFactory.Resolve<DownloadFileDAL>();
                if (fileStorage != null)
                {
                    // The check time advances even when no names come back, so the next request
                    // starts from this timestamp.
                    _appSettingsService.Set<DateTime>("FileLastCheckTime", fileStorage.TimeStamp);
                    if (fileStorage.FileNames?.Any() == true)
                    {
                        foreach (var fileName in fileStorage.FileNames)
                        {
                            var file = db.Get<DownloadFile>(fileName);
                            if (file != null)
                            {
                                file.FileStorageTimeStamp = fileStorage.TimeStamp;
                                db.Save(file);
                            }
                        }
                        return fileStorage.FileNames.ToArray();
                    }
                }
            }
            return null;
        }

        private async Task LoadRegionsForJobSearch()
        {
            // Skipped after a version check with no response; the regions returned are not used
            // here.
            if (!_connectionError)
            {
                await ServiceFactory.Resolve<IAddressService>().GetRegions();
            }
        }
    }
}
