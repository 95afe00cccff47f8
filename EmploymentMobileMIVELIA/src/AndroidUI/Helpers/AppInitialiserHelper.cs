/*
 * Prepares the Android app at startup and after redirects. InitialiseForms sets up Xamarin.Forms
 * and its plugins against the current Activity. InitialiseApplication builds AppMetaData from the
 * launching intent's deep link, creates notification channels and waits for the dashboard to load
 * before registering the device for push. The helper keeps shared state across calls: the base
 * View (which must be an Activity), RedirectView, which CheckForRedirection opens, and a
 * re-initialisation flag. The flag makes a later InitialiseForms call repeat platform setup after
 * a maps or material init failure. SetupServices starts a Google Play Services check without
 * awaiting it, then runs the base service setup.
 */
using Android.Net;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Employment.Mobile.SystemPortable.Models;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup;
using Serilog;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Activity = Android.App.Activity;
using ServiceFactory = Employment.Mobile.Base.Portable.IoC.ServiceFactory;

namespace Employment.Mobile.MIVELIA.AndroidUI.Helpers
{
    public class AppInitialiserHelper : BaseAppInitialiserHelper, IAppInitialiserHelper
    {
        /// <summary>
        /// Explicit interface implementation over the base RedirectView, so whatever a caller
        /// assigns through the interface is what CheckForRedirection later opens.
        /// </summary>
        LinkItem IAppInitialiserHelper.RedirectView { get { return RedirectView; } set { RedirectView = value; } }

        /// <summary>
        /// Passed as the request code when GetErrorDialog is shown in CheckPlayServices.
        /// </summary>
        const int _playServicesResolutionRequest = 9000;
        /// <summary>
        /// Set when FormsMaps or FormsMaterial initialisation throws, so the next InitialiseForms
        /// call runs the whole block again even though Forms.IsInitialized is already true.
        /// </summary>
        bool _needsReInitialisation;
        /// <summary>
        /// IDs of the two channels created in ConfigureChannels; Android identifies a channel by
        /// this string, so changing it creates a separate channel on the device instead of renaming
        /// the existing one.
        /// </summary>
        public readonly string General_Channel = "employment.mobile.base.general";
        public readonly string JobAlert_Channel = "employment.mobile.base.jobalert";

        public void InitialiseForms()
        {
            // The flag is cleared before the work starts, so a clean run leaves it false and any
            // failure below sets it true again for the next call.
            if (!Forms.IsInitialized || _needsReInitialisation)
            {
                _needsReInitialisation = false;
                Log.Verbose("AppInitialiserHelper.InitialiseForms: Initilising");
                // Flags must be set before Forms.Init for them to take effect.
                Forms.SetFlags(
                  "CarouselView_Experimental");
                // When View is not an Activity, all platform initialisation is skipped, but the
                // Sharpnado and FFImageLoading initialisers at the end still run.
                var view = View as Activity;
                if (view != null)
                {
                    ZXing.Net.Mobile.Forms.Android.Platform.Init();
                    Forms.Init(Android.App.Application.Context, null);

                    // This fixes the uninitialised App.Current issue with the new FFImageLoading and Xamarin.Forms v4.
                    Application.Current = new Application { Resources = new ResourceDictionary() };

                    var application = view.Application;
                    // Essentials and CurrentActivity need the Activity's Application; if it is
                    // null they are skipped without logging.
                    if (application != null)
                    {
                        global::Xamarin.Essentials.Platform.Init(application);
                        Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(view, null);
                    }
                    // Initialize the popup library
                    Popup.Init(view);

                    try
                    {
                        // Initialise Forms Maps
                        Xamarin.FormsMaps.Init(view, null);
                    }
                    catch (Exception ex)
                    {
                        var title = view?.Title ?? "Activity was null";
                        var message = "AppInitialiserHelper.InitialiseForms: Exception while initialising FormsMaps on page " + title + "- " + ex.Message;
                        Log.Error(new Exception(message, ex), message);
                        // This exception error has occured where using SplashScreenActivity and LandingActivity, as we navigate away
                        // before this init occurs. We need to re-initialise the next time it navigates to an activity and gets to this point.
                        _needsReInitialisation = true;
                    }

                    // Same handling as FormsMaps: the failure is logged with the activity title
                    // and the next InitialiseForms call retries.
                    try
                    {
                        global::Xamarin.Forms.FormsMaterial.Init(view, null);
                    }
                    catch (Exception ex)
                    {
                        var title = view?.Title ?? "Activity was null";
                        var message = "AppInitialiserHelper.InitialiseForms: Exception while initialising FormsMaterial on page " + title + "- " + ex.Message;
                        Log.Error(new Exception(message, ex), message);
                        _needsReInitialisation = true;
                    }
                }
                else
                {
                    Log.Verbose("AppInitialiserHelper.InitialiseForms: Could not intialise. No Activity");
                }

                // Initialise in the correct order until they fix:
                // https://github.com/roubachof/Sharpnado.Presentation.Forms/issues/59
                Sharpnado.Presentation.Forms.Droid.SharpnadoInitializer.Initialize(false, false);
                FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);                
            }
        }

        /// <summary>
        /// Returns early without building metadata if View is not an Activity, which leaves
        /// AppMetaData.Current unset; CheckForRedirection later loads data when it finds it null.
        /// </summary>
        public void InitialiseApplication()
        {
            var activity = View as Activity;
            if (activity == null)
            {
                var msg = "AppInitialiserHelper.InitialiseApplication: View is null when cast to Activity, please check it is set and derived type from Activity";
                var exception = new Exception(msg);
                Log.Error(exception, msg);
                return;
            }

            Log.Verbose("AppInitialiserHelper.InitialiseApplication");
            Extension.MaterialDesign = true;
            var shouldReset = false;
            string environment = string.Empty;
            string dataHost = string.Empty;
            string setting = string.Empty;
            string query = string.Empty;
            var bypassAppUpdateCheck = false;
            var uri = activity.Intent.Data;
            // Without intent data, dataHost keeps its empty default, so the START check below is
            // false and uri is never read again.
            if (uri != null)
            {
                dataHost = uri.Host;
                setting = uri.LastPathSegment;
                query = uri.Query;
                Log.Information("SplashScreen.OnStart: Intent.Data - Host='" + dataHost + "', LastPathSegment='" + setting + "', Query='" + query + "'");
            }

            // Comparison ignores case via ToUpper; e.g. a link with host "Start" and query
            // env=uat&bypass=true gives shouldReset true, environment "uat" and bypass true;
            // bypass is only set by the exact string "true".
            shouldReset = dataHost.ToUpper().Equals("START");
            if (shouldReset)
            {
                environment = uri.GetQueryParameter("env");
                bypassAppUpdateCheck = uri.GetQueryParameter("bypass") == "true";
            }

            // The second argument is the inverse of shouldReset, so a START link asks for metadata
            // with that flag false; the database name and device token are then overwritten on
            // whatever object comes back.
            AppMetaData.Current = MetaDataService.GetAppMetaData(activity, !shouldReset, environment, bypassAppUpdateCheck);
            AppMetaData.Current.AppDatabaseName = "mivelia";
            // Restores the token persisted by an earlier RegisterDeviceWithBackend run; the
            // registration refreshes it from Firebase.
            AppMetaData.Current.DeviceToken = Base.Portable.Helpers.Settings.DeviceToken;

            // Register Mock Classes
            if (AppMetaData.Current.IsDataMocking)
            {
                RegisterMockClasses();
            }

            // Log certificate details and keep the platform's validation result.
            if (!AppMetaData.Current.IsProduction)
            {
                // Added with +=, so each InitialiseApplication call in a non-production build adds
                // another logging handler; the handler only logs, and it returns true only when
                // there are no policy errors, so the outcome matches the default validation.
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) =>
                {
                    Log.Information("AppInitialiserHelper.OnStart: ServerCertificateValidationCallback");
                    Log.Information("Subject: " + cert?.Subject);
                    Log.Information("Issuer: " + cert?.Issuer);
                    Log.Information($"Errors: {sslPolicyErrors}");
                    return sslPolicyErrors == SslPolicyErrors.None;
                };
                PCLManifestHelper.OutputManifestResources();
            }

            ConfigureChannels(activity);

            // Waits for the first DashboardModel.Loaded message from any PageVM;
            // RegisterDeviceWithBackend catches its own exceptions, so the unsubscribe after it is
            // always reached and registration runs once per subscription.
            MessagingCenter.Subscribe<PageVM>(this, "DashboardModel.Loaded", async (PageVM sender) =>
            {
                Log.Verbose("AppInitialiserHelper.MessagingCenter: DashboardModel.Loaded event.");

                // Register device for Notifications
                await RegisterDeviceWithBackend();

                MessagingCenter.Unsubscribe<PageVM>(this, "DashboardModel.Loaded");
            });
        }

        public async Task CheckForRedirection()
        {
            var activity = View as Activity;
            if (activity == null)
            {
                var msg = "AppInitialiserHelper.CheckForRedirection: View is null when cast to Activity, please check it is set and derived type from Activity";
                Log.Verbose(msg);
                return;
            }
            
            if (AppMetaData.Current == null || AdalSettings.Current == null)
            {
                var prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(activity);
                var type = typeof(SplashScreenActivity);
                prefs.Edit().PutString("SplashActivityAssemblyName", type.AssemblyQualifiedName).Commit();
                var menuActivity = typeof(LandingActivity);
                prefs.Edit().PutString("HomeActivityTypeName", menuActivity.AssemblyQualifiedName).Commit();
                await InitializeData();
                // The single EnableCrashes setting drives both CrashReporting and LogExceptions,
                // and App Center crash collection follows the same value.
                AppMetaData.Current.CrashReporting = AppMetaData.Current.LogExceptions = _appSettingsService.Get<bool>("EnableCrashes");
                await Crashes.SetEnabledAsync(AppMetaData.Current.CrashReporting);
            }

            // Redirects only when a RedirectView was assigned through the interface property; the
            // activity starts it directly.
            if (RedirectView != null)
            {
                Log.Verbose("AppInitialiserHelper.CheckForRedirection: RedirectView='" + RedirectView.Name + "', data='" + RedirectView.Data + "'");
                activity.StartView(RedirectView);
            }
        }

        /// <summary>
        /// If View is not an Activity this returns before base.SetupServices, so none of the base
        /// services are set up on that path.
        /// </summary>
        protected override void SetupServices()
        {
            // Setup some specific Services that only this app will require.
            var view = View;
            var activity = view as Activity;
            if (activity == null)
            {
                var msg = "AppInitialiserHelper.SetupServices: View is null when cast to Activity, please check it is set and derived type from Activity";
                Log.Verbose(msg);
                return;
            }

            // The Play Services check runs on its own task and is not awaited, so base setup
            // continues while any error dialog is still open.
            new Task(async () =>
            {
                await CheckPlayServices(activity);
            }).Start();

            base.SetupServices();
        }

        /// <summary>
        /// Only a user-recoverable failure shows Google's error dialog; the method then waits until
        /// _messageService raises AlertMessageDialogCompleted. Other failures are only logged, and
        /// success returns at once.
        /// </summary>
        async Task CheckPlayServices(Activity activity)
        {
            var errorString = string.Empty;
            var availableServices = Android.Gms.Common.GooglePlayServicesUtil.IsGooglePlayServicesAvailable(activity);
            if (availableServices != Android.Gms.Common.ConnectionResult.Success)
            {
                Log.Error("AppInitialiserHelper.CheckPlayServices: No valid Google Play Services APK found.");
                // services error
                if (Android.Gms.Common.GooglePlayServicesUtil.IsUserRecoverableError(availableServices))
                {
                    errorString = Android.Gms.Common.GooglePlayServicesUtil.GetErrorString(availableServices);
                    // TrySetResult lets later completion events arrive without throwing once the
                    // first has set the result.
                    var tcs = new TaskCompletionSource<bool>();
                    EventHandler<bool> processAlertMessageDialogCompletedEvent = (s, result) =>
                    {
                        tcs.TrySetResult(result);
                    };

                    try
                    {
                        _messageService.AlertMessageDialogCompleted += processAlertMessageDialogCompletedEvent;
                        Android.Gms.Common.GooglePlayServicesUtil.GetErrorDialog(availableServices, activity, _playServicesResolutionRequest).Show();
                        await tcs.Task;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "AppInitialiserHelper.CheckPlayServices");
                    }
                    finally
                    {
                        // Removing the handler in finally keeps it from staying attached to the
                        // shared message service after an exception or completion.
                        _messageService.AlertMessageDialogCompleted -= processAlertMessageDialogCompletedEvent;
                    }
                }
                return;
            }
            return;
        }

        /// <summary>
        /// Does nothing unless the user is authenticated. Reads the current Firebase token, stores
        /// it in settings and metadata, and registers only a non-empty token. The device name is
        /// manufacturer and model joined by a space, and the previously stored DeviceId is sent
        /// along. Exceptions are logged and not rethrown.
        /// </summary>
        public async Task RegisterDeviceWithBackend()
        {
            if (AuthenticationController.IsAuthenticated)
            {
                try
                {
                    var metaData = AppMetaData.Current;
                    var token = Firebase.Iid.FirebaseInstanceId.Instance.Token;
                    Base.Portable.Helpers.Settings.DeviceToken = token;
                    metaData.DeviceToken = token;
                    if (!string.IsNullOrEmpty(metaData.DeviceToken))
                    {
                        var id = await ServiceFactory.Resolve<IPushNotificationsService>().CreateRegistration(AppMetaData.Current.DeviceToken, Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model, "Android",
                            (View as Activity)?.PackageName, Base.Portable.Helpers.Settings.DeviceId);
                        // A zero or negative id leaves the previously stored DeviceId unchanged.
                        if (id > 0)
                        {
                            Base.Portable.Helpers.Settings.DeviceId = id;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "AppInitialiserHelper.RegisterDevice");
                }
            }
        }

        /// <summary>
        /// Notification channels exist from API level 26 onward; on older versions nothing is
        /// created. Re-creating a channel with an existing ID does not reset settings the user has
        /// changed.
        /// </summary>
        private void ConfigureChannels(Activity activity)
        {
            // https://developer.android.com/guide/topics/ui/notifiers/notifications#SimpleNotification

            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                //General.Notifications notification channel
                var generalChannel = new Android.App.NotificationChannel(General_Channel, "Notifications", Android.App.NotificationImportance.High);
                var jobAlertChannel = new Android.App.NotificationChannel(JobAlert_Channel, "Job Alerts", Android.App.NotificationImportance.High);
                var notificationManager = (Android.App.NotificationManager)activity.GetSystemService(Android.Content.Context.NotificationService);
                notificationManager.CreateNotificationChannel(generalChannel);
                notificationManager.CreateNotificationChannel(jobAlertChannel);
            }
        }

        private void RegisterMockClasses()
        {
           
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base class's startup data
        /// download.
        /// </summary>
        Task<StartupDataDownloadState> IAppInitialiserHelper.ReDownloadStartupData()
        {
            return base.ReDownloadStartupData();
        }
    }
}
