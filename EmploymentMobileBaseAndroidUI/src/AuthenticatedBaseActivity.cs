/*
 * Authenticated activity base with the navigation drawer switched off. It reports no menu drawer
 * and returns null instead of a flyout item list, so callers of GetFlyoutMenuItems must accept
 * null.
 */
namespace Employment.Mobile.Base.AndroidUI
{
    using System.Collections.Generic;
    using Android.OS;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;

    public abstract class AuthenticatedBaseActivity : AuthenticatedDrawerBaseActivity
    {
        protected override bool HasMenuNavigationDrawer
        {
            get
            {
                return false;
            }
        }

        public override List<LinkItem> GetFlyoutMenuItems()
        {
            // We don't add anything to the hidden drawer navigation
            return null;
        }
    }
}
