/*
 * Main drawer activity that embeds the Xamarin.Forms landing page as a support fragment and links
 * Android toolbar and menu events to the page through MessagingCenter. On creation it picks the
 * flyout menu type, registers itself with the top-most view service, builds the bottom toolbar and
 * adds the fragment. An authentication change rebuilds the toolbar and reloads the left navigation
 * menu. Resume and pause forward to the page and add or remove the tab-change subscription. The
 * options menu sends open-favourites and open-news messages to the page's view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Landing;
using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services.Interface;
using Serilog;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Page = Employment.Mobile.MIVELIA.XForms.Views.Landing.Page;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "jobactive", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LandingActivity : DrawerBaseActivity
    {
        /// <summary>
        /// The landing page, created in OnCreate after base.OnCreate and shown through a support
        /// fragment added to the flContent container.
        /// </summary>
        Page Page;

        /// <summary>
        /// Captured when the options menu is built and null until then, which the tab-change
        /// handler checks for.
        /// </summary>
        IMenuItem _favouriteMenuItem;

        IMenuOverride _menuOverride => IoC.ServiceFactory.Resolve<IMenuOverride>();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Chosen before base.OnCreate is called, and chosen again whenever authentication
            // changes.
            FlyoutMenuType = _menuOverride.GetMenuType();
            base.OnCreate(savedInstanceState);
            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;

            Page = new Page();
            var xfFragment = Page.CreateSupportFragment(this);

            ToolbarHelper.InitBottomToolbar(this, this.FindViewById<ViewGroup>(Base.AndroidUI.Resource.Id.base_main_layout), false);

            Android.Support.V4.App.FragmentTransaction transaction = this.SupportFragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.flContent, xfFragment);
            transaction.Commit();


            // Removing any earlier subscription first keeps the handler from being registered
            // twice for this activity.
            MessagingCenter.Unsubscribe<LandingVM>(this, "LandingPage.AuthenticationChanged");
            MessagingCenter.Subscribe<LandingVM>(this, "LandingPage.AuthenticationChanged", (sender) =>
            {
                Log.Verbose("JobSeekerDashboardActivity.MessagingCenter: LandingPage.AuthenticationChanged event.");
                ToolbarHelper.InitBottomToolbar(this, this.FindViewById<ViewGroup>(Base.AndroidUI.Resource.Id.base_main_layout), false);

                // After an authentication change the flyout menu type is read again before the
                // left navigation menu reloads.
                FlyoutMenuType = _menuOverride.GetMenuType();
                _menuOverride.ReloadLeftNavMenu();
            });
        }

        protected override void OnPause()
        {
            base.OnPause();
            (Page as Page).OnPause();
            // Only the tab-change subscription is removed here; the authentication subscription
            // made in OnCreate stays active while paused.
            MessagingCenter.Unsubscribe<LandingVM>(this, "LandingPage.SelectedTabChanged");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Set again on every resume, so the service points back at this activity each time it
            // returns to the foreground.
            _topMostViewService.view = this;
            _topMostViewService.FormContext = this;
            Rg.Plugins.Popup.Popup.Init(this);
            (Page as Page).OnResume();

            MessagingCenter.Subscribe<LandingVM>(this, "LandingPage.SelectedTabChanged", ((sender) =>
            {
                Log.Verbose("LandingActivity.MessagingCenter: LandingPage.SelectedTabChanged event.");
                if (_favouriteMenuItem != null)
                {
                    // Tab index 0 gives the description "Favourite Jobs"; any other index gives
                    // "Favourite Provider".
                    MenuItemCompat.SetContentDescription(_favouriteMenuItem, "Favourite" + (sender.SelectedTabIndex == 0 ? " Jobs" : " Provider"));
                }
            }));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.landing_menu, menu);
            if (menu != null)
            {
                // Kept so the tab-change handler can update the item's content description later.
                _favouriteMenuItem = menu.FindItem(Resource.Id.action_landing_favourite);
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Handle action bar item clicks here. The action bar will
            // automatically handle clicks on the Home/Up button, so long
            // as you specify a parent activity in AndroidManifest.xml.
            int id = item.ItemId;

            // Favourites and news are handled by messaging the page view model and return true;
            // any other item goes to the base handler.
            if (id == Resource.Id.action_landing_favourite)
            {
                MessagingCenter.Send(Page.VM, "LandingPage.OpenFavourites");
            }
            else if (id == Resource.Id.action_landing_news)
            {
                MessagingCenter.Send(Page.VM, "LandingPage.OpenNewsList");
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }

            return true;
        }
    }
}
