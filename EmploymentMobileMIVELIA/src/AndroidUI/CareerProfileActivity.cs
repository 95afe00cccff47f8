/*
 * Hosts the career profile Xamarin.Forms page inside a drawer activity. OnCreate picks the flyout
 * menu type, registers the activity with the top-most view service, embeds the page as a support
 * fragment in the left single-pane slot and adds the bottom toolbar. It then passes the intent's
 * "firstTab" extra to LoadMenuData, which sets the first tab on the page's view model. Pause and
 * resume are forwarded to the page after the base handling.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.MIVELIA.XForms.Views.CareerProfile;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Forms.Platform.Android;

#endregion

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Profile", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CareerProfileActivity : AuthenticatedDrawerBaseActivity, ILoadMenuData
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The menu type is resolved from the service factory and set before base.OnCreate
            // runs, so the base setup already has it.
            FlyoutMenuType = ServiceFactory.Resolve<IMenuOverride>().GetMenuType();
            base.OnCreate(savedInstanceState);

            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;

            // The page must exist before LoadMenuData runs, because that method casts the page's
            // BindingContext to the career profile view model.
            Page = new XForms.Views.CareerProfile.Page();

            // Xamarin.Forms.ContentPage -> Xamarin.Forms.View -> Xamarin.Forms.Element -> Xamarin.Forms.BindableObject
            Android.Support.V4.App.Fragment fragment = Page.CreateSupportFragment(this);
            var rootLayout = (ViewGroup)FindViewById(Base.AndroidUI.Resource.Id.base_main_layout);
            ToolbarHelper.InitBottomToolbar(this, rootLayout);

            var trans = SupportFragmentManager.BeginTransaction();
            trans.Add(Resource.Id.singlepane_layout_left, fragment);
            trans.Commit();

            LoadMenuData(Intent.GetStringExtra("firstTab"));
        }

        public Page Page { get; set; }

        public void LoadMenuData(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                var vm = (XForms.VMs.CareerProfile.PageVM)Page.BindingContext;
                // Matching is by substring and Locations is tested first. "Occupations" sets
                // Occupations, a value naming both picks Locations, and any other text leaves
                // FirstTab unchanged.
                if (data.Contains(nameof(CareerProfileTab.Locations)))
                {
                    Log.Verbose("CareerProfileActivity.LoadMenuData: Setting FirstTab to Locations");
                    vm.FirstTab = CareerProfileTab.Locations;
                }
                else
                {
                    if (data.Contains(nameof(CareerProfileTab.Occupations)))
                    {
                        Log.Verbose("CareerProfileActivity.LoadMenuData: Setting FirstTab to Occupations");
                        vm.FirstTab = CareerProfileTab.Occupations;
                    }
                }
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            Page.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Each resume makes this activity the service's form context and view again.
            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;
            Page.OnResume();
        }
    }
}
