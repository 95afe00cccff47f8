using Android.Content;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Serilog;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// Android specific code for interacting with AD B2C
    /// 
    /// Requirements: Added to Azure AD B2C application  
    ///             1. The activity intent filter (that is referenced by LoginActivity) android:dataPath should be set to '/dataPath'.
    ///                Failure to do this will result in ADAL throwing an IntentException.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();
        private IMenuOverride _menuOverride => ServiceFactory.Resolve<IMenuOverride>();


        private IAuthenticatedBaseView AuthenticatedBaseView
        {
            get
            {
                // The view is checked before FormContext here, while GetViewAsActivity checks
                // FormContext first.
                if (_topMostViewService.view is IAuthenticatedBaseView authBaseView)
                    return authBaseView;
                if (_topMostViewService.FormContext is IAuthenticatedBaseView authBaseViewFormContext)
                    return authBaseViewFormContext;

                return null;
            }
        }


        Android.App.Activity GetViewAsActivity
        {
            get
            {
                // Order matters: FormContext wins over the view, and a Fragment resolves to its
                // hosting Activity.
                if (_topMostViewService.FormContext is Android.App.Activity formActivity)
                    return formActivity;
                if (_topMostViewService.view is Android.App.Activity viewActivity)
                    return viewActivity;
                if (_topMostViewService.FormContext is Android.App.Fragment formFragment)
                    return formFragment.Activity;
                if (_topMostViewService.view is Android.App.Fragment fragmentActivity)
                    return fragmentActivity.Activity;
                
                return null;
            }
        }

        public void CloseView(bool animated = false)
        {
            GetViewAsActivity?.Finish();
        }

        /// <summary>
        /// acion sheet is returned immedately going to auth act with no count so 
        /// just do auth and return a new auth token when the return bundle comes back
        /// </summary>
        /// <returns></returns>
        public async Task<AuthenticationResultWithToken> StartUserAuthenticationAsync()
        {
            return await ExtensionStartUserAuthenticationAsync();
        }

        public async Task OnCreate()
        {
            // When the user is not yet authenticated, the menu reload is deferred until the
            // sign-in completion message arrives.
            bool isAuthenticated = await AuthenticationController.EnsureUserIsAuthenticatedAsync(AuthenticatedBaseView);

            // When the user authenticates on a page, that authentication result comes back to this page from the app,
            // If we reload the menu (which is the normal behaviour for an authenticated page), this will not be needed, but we
            // should ideally still reload the menu on authentication (not necessariy on the auth page though)
            if (!isAuthenticated)
            {
                // The handler unsubscribes itself after its first delivery, so each subscription
                // reloads the menu only once.
                MessagingCenter.Subscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete", (msg) =>
                {
                    Log.Verbose($"{nameof(AuthenticationService)}.{nameof(OnCreate)}: OAuth.AuthenticationComplete event, {nameof(AuthenticationController.IsAuthenticated)}:{AuthenticationController.IsAuthenticated}");

                    // if authentication screen is shown just after device become available and authenticated
                    // sometimes menu need to reload otherwise tab refer to tabbotton not available.
                    _menuOverride.ReloadLeftNavMenu();

                    MessagingCenter.Unsubscribe<string>("GenericStringSource", "OAuth.AuthenticationComplete");
                });
            }
        }

        public async Task<AuthenticationResultWithToken> ExtensionStartUserAuthenticationAsync()
        {
            // The Activity may be null when no Activity or Fragment is on top; ADAL receives it as
            // the parent for its sign-in UI.
            return await AdalService.AcquireTokenAsync(new AdalPlatformSupport(GetViewAsActivity));
        }

        public void LogoutAndClearTokens()
        {
            // Sign-out needs an Activity for ADAL, so it throws instead of clearing tokens half
            // way.
            if (GetViewAsActivity == null)
                throw new System.NotImplementedException("View does not implement IAuthenticatedActivity");

            // The local token is cleared before the ADAL cache, so the app is signed out locally
            // even if the ADAL call throws.
            AuthenticationController.ClearAuthenticationToken();
            AdalService.LogoutAndClearTokens(new AdalPlatformSupport(GetViewAsActivity));
        }

        #region Flyout menu

        public void ReloadFlyoutMenuItems()
        {
            var authenticatedBaseView = AuthenticatedBaseView;
            // The menu is reloaded only for views that are not authenticated views or that are
            // flyout views, and only when the Activity has a drawer.
            if (authenticatedBaseView == null || authenticatedBaseView is IFlyoutView)
            {
                var view = GetViewAsActivity;
                if (view is DrawerBaseActivity drawerBaseActivity)
                    drawerBaseActivity.ReloadMenuItems();
            }
        }
        #endregion
    }
}
