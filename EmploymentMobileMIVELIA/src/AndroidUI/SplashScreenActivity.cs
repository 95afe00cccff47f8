/*
 * Starts the app. It marks itself as the splash activity, shows the splash layout, and initialises
 * Xamarin Forms and the application. It then hands the helper the landing page as its default
 * target and waits while the helper decides whether to redirect and where.
 */
using Android.App;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    /// <summary>
    /// Entry activity for both a normal launch and deep links using the miveliaLaunchScheme scheme.
    /// NoHistory keeps it off the back stack, so Back from the next screen never returns here.
    /// </summary>
    [Activity(Label = "Job Seeker",
        MainLauncher = true,
        NoHistory = true,
        Theme = "@style/Theme.Splash",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
    )]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "miveliaLaunchScheme",
        DataHost = "au.gov.employment.mivelia"
    )]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "miveliaLaunchScheme",
        DataPathPrefix = "start"
    )]
    public class SplashScreenActivity : BaseActivity
    {
        protected Android.Widget.ProgressBar progressBar;
        // Layout given to the base class for the splash screen.
        protected override int ContentLayout => Resource.Layout.activity_splash_screen;

        protected override async void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the flag is already in place while the base runs.
            IsSplashActivity = true;
            base.OnCreate(savedInstanceState);
            // Forms is initialised before the application, so both are ready before any
            // Forms-based screen is opened.
            _appInitialiserHelper.InitialiseForms();
            _appInitialiserHelper.InitialiseApplication();
            // The helper is given the landing-page target first and only then asked to check for a
            // redirect.
            _appInitialiserHelper.RedirectView = this.GetRedirectView(Constants.LandingPageLinkItemName);
            // OnCreate is async void, so Android treats creation as finished while this is still
            // running.
            await _appInitialiserHelper.CheckForRedirection();
        }
    }
}
