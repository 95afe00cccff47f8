/*
 * Shows the job seeker dashboard as a Forms page hosted in a fragment inside a drawer activity,
 * and keeps an unread-message badge on the inbox menu item. The page's view model announces
 * "DashboardModel.Loaded" through MessagingCenter. The activity subscribes to it only while
 * resumed and reads the unread count from it. The badge view exists only after the options menu
 * has been inflated. UpdateInboxCount is called both when the menu is created and when a message
 * arrives, so the badge is right whichever happens first.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Xamarin.Forms.Platform.Android;
using Serilog;
using Rg.Plugins.Popup;
using Android.Runtime;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "My Dashboard", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class JobSeekerDashboardActivity : AuthenticatedDrawerBaseActivity, View.IOnTouchListener
    {
        #region MESSAGE COUNTER VARIABLES
        /// <summary>
        /// Badge view inside the inbox action view; it stays null until OnCreateOptionsMenu runs.
        /// </summary>
        TextView _inboxCounter;
        /// <summary>
        /// Last unread count received from the dashboard view model; 0 hides the badge.
        /// </summary>
        int _unreadMessagesCount;
        #endregion

        public Page Page { get; set; }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // The menu type must be set before base.OnCreate builds the drawer; a sign-in started
            // from here reloads it with the signed-in menu.
            FlyoutMenuType = ServiceFactory.Resolve<IMenuOverride>().GetMenuType();
            ReloadLeftNavOnLogin = true;
            base.OnCreate(savedInstanceState);

            // Registers this activity as the current view and form context with the shared
            // top-most view service, both here and again in OnResume.
            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;


            Page = new Page();
            // The Forms page is turned into a support fragment and added to home_frameLayout
            // below. It must exist before OnResume and OnPause call into it.
            var fragment = Page.CreateSupportFragment(this);

            var bottomToolbar = FindViewById<ViewGroup>(Employment.Mobile.Base.AndroidUI.Resource.Id.base_main_layout);
            ToolbarHelper.InitBottomToolbar(this, bottomToolbar);
            var transaction = SupportFragmentManager.BeginTransaction();

            transaction.Add(Resource.Id.home_frameLayout, fragment);

            transaction.Commit();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Page.OnPause();

            // Matches the subscription made in OnResume, so no dashboard updates reach the
            // activity while it is paused.
            Xamarin.Forms.MessagingCenter.Unsubscribe<PageVM>(this, "DashboardModel.Loaded");
        }

        protected override void OnResume()
        {
            base.OnResume();

            _topMostViewService.FormContext = this;
            _topMostViewService.view = this;

            Page.OnResume();
            Rg.Plugins.Popup.Popup.Init(this);


            // Subscribes on every resume, after the unsubscribe in OnPause.
            Xamarin.Forms.MessagingCenter.Subscribe<PageVM>(this, "DashboardModel.Loaded", sender =>
            {
                // If the dashboard data is missing, the count falls back to 0, which hides the
                // badge.
                _unreadMessagesCount = sender.DashboardDataModel?.InboxUnReadMessages ?? 0;

                Log.Verbose($"JobSeekerDashboardActivity.MessagingCenter: {"DashboardModel.Loaded"} event, we have {_unreadMessagesCount} unread messages.");
                UpdateInboxCount();
            }
                );
        }

        public override void OnBackPressed()
        {
            // Offers Back to an open Rg popup first and falls back to the activity's normal Back
            // handling when SendBackPressed returns false.
            if (!Popup.SendBackPressed(base.OnBackPressed))
            {
                base.OnBackPressed();
            }
        }

        #region MENU SETUP METHODS
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var inflater = MenuInflater;
            inflater.Inflate(Resource.Menu.menu, menu);

            var item = menu.FindItem(Resource.Id.action_inbox);
            // The whole inbox action view listens for touches, so touching it opens the inbox
            // through OnTouch.
            item.ActionView.SetOnTouchListener(this);
            _inboxCounter = item.ActionView.FindViewById<TextView>(Resource.Id.counter_textview);

            // Shows a count that may have arrived before the menu existed.
            UpdateInboxCount();

            return true;
        }

        void UpdateInboxCount()
        {
            // Until the menu is inflated there is no badge to update. The count is kept and
            // applied later from OnCreateOptionsMenu.
            if (_inboxCounter == null)
            {
                return;
            }
            // Makes the view change on the UI thread, whichever thread raised the update.
            RunOnUiThread(() =>
            {
                // For example, a count of 3 makes the badge visible with the text "3", and a count
                // of 0 hides it and leaves the old text in place.
                _inboxCounter.Visibility = _unreadMessagesCount == 0 ? ViewStates.Gone : ViewStates.Visible;

                if (_unreadMessagesCount > 0)
                {
                    _inboxCounter.SetBackgroundColor(ColorResources.GetColorResource("#DA2A46"));
                    _inboxCounter.Text = $"{_unreadMessagesCount}";
                }
            });
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Acts only on the Down action, so one touch opens the inbox once and not again on Up.
            if (e.Action == MotionEventActions.Down)
            {
                (Page?.BindingContext as PageVM)?.OpenInbox();
            }
            // Returns true for every touch event, so the action view never handles touches itself.
            return true;
        }
        #endregion

    }
}
