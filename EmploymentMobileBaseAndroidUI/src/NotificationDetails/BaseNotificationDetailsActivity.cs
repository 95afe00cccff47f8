/*
 * Two activities, one for signed-in and one for anonymous users, each host the same
 * BaseNotificationDetailsFragment in content_frame. Each sets its drawer option before calling the
 * base OnCreate. It then adds the fragment only if the fragment manager does not already hold one
 * under the shared tag. Both accept the ILoadMenuData callback and ignore it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Employment.Mobile.Base.AndroidUI.BaseView;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.Base.AndroidUI.NotificationDetails
{
    [Activity(Label = "Notification Details", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AuthenticatedBaseNotificationDetailsActivity : AuthenticatedDrawerBaseActivity, ILoadMenuData
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Important!  We want out left nav reloaded for authenticated users
            ReloadLeftNavOnLogin = true;
            base.OnCreate(bundle);

            // After a recreation the fragment manager restores the earlier fragment under this
            // tag, so adding another would stack a duplicate over it.
            var fragment = FragmentManager.FindFragmentByTag("BaseNotificationDetailsFragment") as BaseNotificationDetailsFragment;
            if (fragment != null)
                return;

            fragment = new BaseNotificationDetailsFragment();

            var transaction = FragmentManager.BeginTransaction();
            // The tag here must match the one looked up above, or the duplicate check never finds
            // the fragment.
            transaction.Add(Resource.Id.content_frame, fragment, "BaseNotificationDetailsFragment");
            transaction.Commit();
        }

        public void LoadMenuData(string data)
        {
        }
    }
    
    [Activity(Label = "Notification Details", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BaseNotificationDetailsActivity : DrawerBaseActivity, ILoadMenuData
    {
        protected override void OnCreate(Bundle bundle)
        {
            // The menu type comes from the IMenuOverride service and is set ahead of base
            // OnCreate, in the same order the authenticated variant uses for its flag.
            FlyoutMenuType = ServiceFactory.Resolve<IMenuOverride>().GetMenuType();
            base.OnCreate(bundle);

            var fragment = FragmentManager.FindFragmentByTag("BaseNotificationDetailsFragment") as BaseNotificationDetailsFragment;
            if (fragment != null)
                return;

            fragment = new BaseNotificationDetailsFragment();

            var transaction = FragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.content_frame, fragment, "BaseNotificationDetailsFragment");
            transaction.Commit();
        }

        public void LoadMenuData(string data)
        {
        }
    }
}
