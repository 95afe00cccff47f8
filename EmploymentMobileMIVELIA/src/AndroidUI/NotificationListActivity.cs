/*
 * Lists the signed-in user's notifications in an Android ListView through a
 * NotificationListController, and sends a tapped item to a URL, a job alert list or a named
 * screen. OnCreate creates the controller and has it initialise the view. This activity's
 * SetLayoutDisplay then finds the widgets. OnStart loads the data once per activity instance and
 * attaches a two-line adapter. A click opens the item's URL in a chooser when it has one.
 * Otherwise the click goes to the controller, and NavigateToJobAlertListView decides where a row
 * leads.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;
using Java.Lang;
using Serilog;
using Application = Android.App.Application;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Android.App.Activity(Label = "Notifications",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class NotificationListActivity : AuthenticatedBaseActivity, INotificationListView
    {
        /// <summary>
        /// controller and itemController refer to the same object, held once as its concrete type
        /// and once as the list-controller interface.
        /// </summary>
        private NotificationListController controller;
        private ICustomListController<INotificationItemView> itemController;

        protected TextView LblListMessage;
        protected ListView LvNotificationList;
        /// <summary>
        /// Is never assigned in this class; the rows come from the controller through
        /// itemController.
        /// </summary>
        protected List<ReturnNotification> NotificationList;

        /// <summary>
        /// Built in OnStart only after the data has loaded.
        /// </summary>
        protected CustomArrayAdapter<NotificationListItemView, INotificationItemView> LvNotificationListAdapter;

        /// <summary>
        /// Stops a later OnStart, for example after returning from another screen, from loading
        /// again and replacing the adapter.
        /// </summary>
        private bool isDataLoaded;

        #region Activity LifeCycle

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            var bottomToolbar = FindViewById<ViewGroup>(Resource.Id.home_bottom_navigation_bar);
            ToolbarHelper.InitBottomToolbar(this, bottomToolbar);

            // The controller gets this activity as its view, so it can set ListMessage and call
            // back into it.
            controller = new NotificationListController(this);
            itemController = controller;

            controller.InitialiseView();
        }

        protected override async void OnStart()
        {
            base.OnStart();

            // Does nothing when signed out, or when data has already loaded for this activity
            // instance.
            if (AuthenticationController.IsAuthenticated && isDataLoaded == false)
            {
                // OnStart is async void, so the lifecycle goes on while this waits. The adapter is
                // attached only after loading finishes.
                await controller.LoadData();

                // SimpleListItem2 gives each row two text lines; NotificationListItemView puts the
                // date in the first and the message in the second.
                LvNotificationListAdapter = new CustomArrayAdapter<NotificationListItemView, INotificationItemView>(
                    this,
                    itemController,
                    Android.Resource.Layout.SimpleListItem2
                );

                LvNotificationList.Adapter = LvNotificationListAdapter;
                isDataLoaded = true;
            }
        }

        /// <summary>
        /// Every menu item, including the up arrow, starts the dashboard activity instead of going
        /// back.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var intent = new Intent(this, typeof(JobSeekerDashboardActivity));
            StartActivity(intent);

            return true;
        }

        #endregion

        #region INotificationListView

        string INotificationListView.ListMessage
        {
            get { return LblListMessage.Text; }
            // A null or empty message hides the label. Any other text is shown, and the label is
            // made visible.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    LblListMessage.Text = value;
                    LblListMessage.Visibility = ViewStates.Visible;
                }
                else
                {
                    LblListMessage.Visibility = ViewStates.Gone;
                }
            }
        }

        #endregion

        #region Layout / Display

        /// <summary>
        /// The base class is given this layout, which holds the ButtonListMessage label and the
        /// NotificationList list.
        /// </summary>
        protected override int ContentLayout => Resource.Layout.activity_job_agency_notification_list;

        void INotificationListView.SetLayoutDisplay()
        {
            // Looks up the label and the list, so it must run before ListMessage is used or the
            // adapter is attached in OnStart.
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            LblListMessage = FindViewById<TextView>(Resource.Id.ButtonListMessage);
            LblListMessage.Visibility = ViewStates.Gone;

            LvNotificationList = FindViewById<ListView>(Resource.Id.NotificationList);
            // The click handler is attached once here, when the layout is set up.
            LvNotificationList.ItemClick += LvNotificationList_ItemClick;
        }

        private void GoToWebsite(string uri)
        {
            var intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(uri));
            // Shows a chooser titled "Open with", so the user picks which app opens the link.
            this.StartActivityWithChooser(intent, "Open with");
        }

        #endregion

        #region UI Events

        private void LvNotificationList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Positions are the ListView's row indexes, and the same index is passed to the
            // controller in both branches below.
            var item = controller.GetDataItemNotification(e.Position);
            var url = item.UrlToOpen;
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        var uri = Android.Net.Uri.Parse(url);
                    }
                }
                catch (System.Exception)
                {
                    // If parsing throws, the URL is cleared and the click is handled as an item
                    // without a link.
                    url = null;
                }
            }

            // A usable URL opens the website and skips the controller's item selection entirely.
            if (!string.IsNullOrEmpty(url))
            {
                GoToWebsite(url);
                return;
            }

            itemController.ItemSelected(e.Position);
        }

        public void NavigateToJobAlertListView(ReturnNotification selectedRow)
        {
            // A positive MIVELIA_ID wins over AndroidAction. Null or zero ids fall through.
            if (selectedRow.MIVELIA_ID.GetValueOrDefault() > 0)
            {
                var intent = new Intent(this, typeof(JobAlertListActivity));
                // The job alert screen gets the id under the "AlertID" extra.
                intent.PutExtra("AlertID", selectedRow.MIVELIA_ID.GetValueOrDefault());
                StartActivity(intent);
                return;
            }

            // A row with neither a positive id nor an AndroidAction leads nowhere.
            if (!string.IsNullOrWhiteSpace(selectedRow.AndroidAction))
            {
                // AndroidAction names the target screen and ActionParameters is passed as its
                // data. StartView resolves them into a screen to open.
                var lnkItem = new LinkItem()
                {
                    Name = selectedRow.AndroidAction,
                    Data = selectedRow.ActionParameters
                };

                NavigationExtension.StartView(this, lnkItem);
            }
        }

        #endregion

        #region Support Classes

        public void RefreshDataSource()
        {
        }

        /// <summary>
        /// Row view for the adapter: it wraps the two text views of one inflated row and lets the
        /// controller read and write the date and message text.
        /// </summary>
        protected class NotificationListItemView : Java.Lang.Object, ICustomArrayAdapterItemView,
            INotificationItemView
        {
            private TextView txtMessageDate;
            private TextView txtMessage;

            /// <summary>
            /// The explicit ICustomArrayAdapterItemView.ItemIndex below has its own storage, so
            /// setting one of the two does not change the other.
            /// </summary>
            public int ItemIndex { get; set; }


            #region Item view

            string INotificationItemView.Message
            {
                get => txtMessage.Text;
                set => txtMessage.Text = value;
            }


            string INotificationItemView.MessageDate
            {
                get => txtMessageDate.Text;
                set => txtMessageDate.Text = value;
            }

            int ICustomArrayAdapterItemView.ItemIndex { get; set; }

            #endregion

            #region ICustomArrayAdapterItemView

            public View Layout { get; set; }
            public Color? BackgroundColor { get; set; }
            public Color? TextColor { get; set; }

            /// <summary>
            /// Layout must already be set to the inflated row before this runs: Text1 holds the
            /// date and Text2 the message.
            /// </summary>
            void ICustomArrayAdapterItemView.SetLayoutDisplay()
            {
                txtMessageDate = Layout.FindViewById<TextView>(Android.Resource.Id.Text1);
                txtMessage = Layout.FindViewById<TextView>(Android.Resource.Id.Text2);
            }

            #endregion
        }

        #endregion
    }
}
