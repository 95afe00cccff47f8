/*
 * Extends the support library's drawer toggle so other code can subscribe to the drawer opening
 * and closing through .NET events.
 */
using System;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;

namespace Employment.Mobile.Base.AndroidUI
{
    /// <summary>
    /// The drawer toggle of DrawerBaseActivity, raising DrawerOpened and DrawerClosed as the drawer
    /// moves.
    /// </summary>
    public class DrawerListener : ActionBarDrawerToggle
    {
        public event EventHandler<View> DrawerOpened;
        public event EventHandler<View> DrawerClosed;

        public DrawerListener(Activity activity, DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : base(activity, drawerLayout, drawerImageRes, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
        }

        public override void OnDrawerOpened(View drawerView)
        {
            base.OnDrawerOpened(drawerView);
            // The base callback runs first, so the toggle's own open-state handling is done before
            // subscribers see the event; with no subscribers nothing is raised.
            DrawerOpened?.Invoke(this, drawerView);
        }

        public override void OnDrawerClosed(View drawerView)
        {
            base.OnDrawerClosed(drawerView);
            DrawerClosed?.Invoke(this, drawerView);
        }
    }
}
