/*
 * Hosts the home screen: a drawer activity whose flyout menu type comes from the resolved
 * IMenuOverride and whose body is a single HomeFragment. Its options menu has a profile item whose
 * title follows sign-in state. The title is set when the menu is built and again on every resume,
 * and the item opens the job seeker dashboard.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.Services.Interface;
using Java.Lang;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(
        Label = "Home",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeActivity : DrawerBaseActivity
    {
        private IMenu menu;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

          
            this.FlyoutMenuType = Base.Portable.IoC.ServiceFactory.Resolve<IMenuOverride>().GetMenuType();
            this.ActionBar.Title = string.Empty;

            // The fragment manager restores fragments after recreation, so looking up the "main"
            // tag first keeps a second HomeFragment from being added on top.
            var main = this.FragmentManager.FindFragmentByTag("main") as HomeFragment; ;

            if (main == null)
            {
                main = new HomeFragment();

                FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                transaction.Add(Resource.Id.top, main, "main");
                transaction.Commit();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.profile, menu);

            // Kept so OnResume can retitle the item when the user returns after signing in or out.
            // It stays null until the menu is first created, hence the check there.
            this.menu = menu;
            this.SetMenuTitle(this.menu);

            return true;
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if(this.menu != null)
            {
                this.SetMenuTitle(this.menu);
            }
        }

        private void SetMenuTitle(IMenu menu)
        {
            if (AuthenticationController.IsAuthenticated)
            {
                // Signed in shows "My Dashboard" and signed out shows "Sign In"; either way, a tap
                // goes to the same activity below.
                menu.FindItem(Resource.Id.MenuProfile).SetTitle("My Dashboard");
            }
            else
            {
                menu.FindItem(Resource.Id.MenuProfile).SetTitle("Sign In");
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Resource.Id.MenuProfile)
            {
                var intent = new Intent(this, typeof(JobSeekerDashboardActivity));
                this.StartActivity(intent);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
