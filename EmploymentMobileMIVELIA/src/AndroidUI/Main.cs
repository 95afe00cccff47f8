/*
 * Application entry point that sets up app-wide services before any screen runs. The constructor
 * starts App Center, configures Serilog, registers IoC classes and initialises the portable layer,
 * and everything later resolved from ServiceFactory depends on that order. OnCreate then
 * initialises Forms and icon fonts, hooks unhandled-exception logging and registers the class for
 * activity lifecycle callbacks. There it initialises Forms again as each activity is created.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Content.PM;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.IoC;
using JoanZapata.XamarinIconify;
using JoanZapata.XamarinIconify.Fonts;
using Serilog;
using Employment.Mobile.SystemPortable.Extensions;
using Employment.Mobile.SystemPortable;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    //You can specify additional application information in this attribute
    [Application]
	public class Main : Application, Application.IActivityLifecycleCallbacks
    {
        public Main(IntPtr handle, JniHandleOwnership transfer)
          : base(handle, transfer)
        {
            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            // The logger is configured before the steps that follow, so their messages go to the
            // JobSeeker sink with a fixed SourceContext.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(new SerilogLevelSwitch())
                .WriteTo.JobSeekerSink()
                .Enrich.WithProperty("SourceContext", Constants.JobSeekerLoggingTag)
                .CreateLogger();

            Log.Information($"Main.Main Logging Configured and Initilised");

            // Registration must come before any ServiceFactory.Resolve call below.
            IOCManager.RegisterClasses();

			ServiceFactory.Resolve<Base.Portable.Services.Interface.IPortableInitialisationService>().Initialise();

            var storeReviewService = ServiceFactory.Resolve<Base.Portable.Services.IStoreReviewService>();

            storeReviewService.StoreId = PackageName;
            AddLocalisations();
        }

        public override void OnCreate()
        {
            base.OnCreate();

            ServiceFactory.Resolve<Base.Portable.IAppInitialiserHelper>().InitialiseForms();

            Iconify.With(new FontAwesomeModule());

            SetupExceptionHandler();

            RegisterActivityLifecycleCallbacks(this);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        /// <summary>
        /// Compares the device locale in lower case. For example "ar_SA" becomes "ar_sa", which
        /// matches the "ar_" prefix and creates an UmAlQuraCalendar, while "th_TH" creates a
        /// ThaiBuddhistCalendar. Any failure is only logged, so startup continues.
        /// </summary>
        void AddLocalisations()
        {
            try
            {
                var culture = Java.Util.Locale.Default.ToString().ToLowerInvariant();
                if (culture.Equals("th_th"))
                {
                    var t = new System.Globalization.ThaiBuddhistCalendar();
                }
                if (culture.Equals("ar") || culture.StartsWith("ar_", StringComparison.OrdinalIgnoreCase) || culture.Contains("_arab") || culture.StartsWith("uz_", StringComparison.OrdinalIgnoreCase) || culture.StartsWith("pa_", StringComparison.OrdinalIgnoreCase))
                {
                    var ar = new System.Globalization.UmAlQuraCalendar();
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, $"Main.AddLocalisations failed");
            }
        }

        void SetupExceptionHandler()
        {
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
            AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;

            Log.Verbose($"Main.SetupExceptionHandler: void SetupExceptionHandler() - OK");
        }

        /// <summary>
        /// Unwraps at most one level of InnerException and marks the event handled, so the
        /// runtime's default handling does not run; the unwrapped exception is then logged.
        /// </summary>
        void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            Log.Verbose($"Main.AndroidEnvironment_UnhandledExceptionRaiser: in AndroidEnvironment_UnhandledExceptionRaiser ");

            var ex = e.Exception;
            if (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            
            e.Handled = true;

            LogUnhandledException(ex);
        }

        /// <summary>
        /// Catches exceptions surfacing through the AppDomain rather than the Android runtime;
        /// these event args offer no way to mark the exception handled, so it is only logged.
        /// </summary>
        void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Verbose($"Main.AppDomain_UnhandledException: in AppDomain_UnhandledException ");

            LogUnhandledException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Writes the message and stack trace into the template text and also attaches the
        /// exception object to the error entry.
        /// </summary>
        static void LogUnhandledException(Exception ex)
        {
            Log.Verbose($"Main.LogUnhandledException: in LogUnhandledException ");

            var msg = ex.Message + System.Environment.NewLine + ex.StackTrace;

            Log.Error(exception: ex, messageTemplate: $"Main.LogUnhandledException: {msg}");
        }

		#region IActivityLifecycleCallbacks implementation

        /// <summary>
        /// Forms initialisation is repeated for every activity created, not only at application
        /// start.
        /// </summary>
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            ServiceFactory.Resolve<Base.Portable.IAppInitialiserHelper>().InitialiseForms();
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

		#endregion
    }
}
