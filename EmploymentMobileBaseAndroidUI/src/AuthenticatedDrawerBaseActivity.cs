/*
 * Base for drawer activities that require sign-in. Unless CircumventAuthorization is set, OnCreate
 * runs the resolved authentication service's OnCreate step. When ReloadLeftNavOnLogin is also set,
 * it first subscribes to the static AuthenticationCompletedEventHandler. The handler unsubscribes
 * itself, and only on success waits briefly and reloads the left menu through IMenuOverride.
 */
namespace Employment.Mobile.Base.AndroidUI
{
    using System.Threading.Tasks;
    using Android.OS;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.Base.Portable.Services.Interface;

    public abstract class AuthenticatedDrawerBaseActivity : DrawerBaseActivity, IAuthenticatedBaseView
    {
        // Override from derived activities when they need to refresh the menu after a login event
        protected bool ReloadLeftNavOnLogin = false;

        /// <summary>
        /// The service is resolved from the factory on every access; it is not cached.
        /// </summary>
        protected IAuthenticationService _authenticationService => ServiceFactory.Resolve<IAuthenticationService>();

        public bool CircumventAuthorization { get; set; }

        public IBaseView Context
        {
            get
            {
                return this;
            }
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both flags are read here, so a derived activity must set them before this base
            // OnCreate runs.
            if (!CircumventAuthorization)
            {
                if (ReloadLeftNavOnLogin)
                {
                    AuthenticationController.AuthenticationCompletedEventHandler += AuthenticationCompletedEvent;
                }

                await _authenticationService.OnCreate();
            }
        }

        protected virtual async void AuthenticationCompletedEvent(object sender, Portable.AuthenticationResult authenticationResult)
        {
            // Unsubscribing before the result check makes the handler fire once: a failed login
            // also ends the subscription.
            AuthenticationController.AuthenticationCompletedEventHandler -= AuthenticationCompletedEvent;

            if (authenticationResult == AuthenticationResult.OK)
            {
                // Slight delay to avoid menu screen delay after returning from login
                await Task.Delay(500);

                var menuOverride = ServiceFactory.Resolve<IMenuOverride>();
                // The menu type from the override is applied to this activity before the reload is
                // requested.
                this.FlyoutMenuType = menuOverride.GetMenuType();
                menuOverride.ReloadLeftNavMenu();
            }
        }
    }
}
