/*
 * Portrait PDF display activity that requires sign-in. After the base OnCreate it runs the
 * authentication service's OnCreate step unless CircumventAuthorization is set. This is the same
 * step the drawer base activity uses, but without the menu reload.
 */
namespace Employment.Mobile.MIVELIA.AndroidUI
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Employment.Mobile.Base.AndroidUI;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;
    using Employment.Mobile.Base.Portable.Models;

    [Activity(Label = "View", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AuthenticatedPDFBaseActivity : UIBasePdfDisplayActivity, IAuthenticatedBaseView
    {
        public bool CircumventAuthorization { get; set; }

        /// <summary>
        /// Resolved from the service factory on every read.
        /// </summary>
        protected IAuthenticationService authenticationService
        {
            get { return ServiceFactory.Resolve<IAuthenticationService>(); }
        }

        public IBaseView Context
        {
            get
            {
                return this;
            }
        }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The flag only has an effect if it is set before OnCreate runs.
            if (!CircumventAuthorization)
            {
                await authenticationService.OnCreate();
            }
        }
    }
}
