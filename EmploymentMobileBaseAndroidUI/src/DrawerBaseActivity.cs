/*
 * Base activity that adds a left navigation drawer listing flyout menu items, as long as the
 * subclass keeps HasMenuNavigationDrawer true. OnCreate looks up the drawer and the list and hooks
 * up a DrawerListener. That listener's open and close events track DrawerOpened and rebuild the
 * options menu, and OnCreate then fills the list through ReloadMenuItems. A clicked item either
 * has its PDF downloaded and shown in UIBasePdfDisplayActivity or is handed to the navigation
 * service. The adapter lives in a static field, so GetMenu returns whichever drawer menu was built
 * last by any instance. When the drawer is turned off, each lifecycle and menu override returns to
 * base behaviour before touching the drawer fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;
using Android.Net;


using Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation;
using Employment.Mobile.Base.AndroidUI.Shared;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.Base.AndroidUI
{
    public abstract class DrawerBaseActivity : BaseActivity, IFlyoutView
    {
        /// <summary>
        /// Read by GetFlyoutMenuItems when ReloadMenuItems runs, first at the end of OnCreate, so
        /// changing it later needs another ReloadMenuItems call before the drawer shows the new
        /// set.
        /// </summary>
        public MenuType FlyoutMenuType { get; set; }

        private DrawerLayout _drawer;
        private DrawerListener _drawerToggle;
        private ListView _drawerList;
        /// <summary>
        /// True between the toggle's opened and closed events; OnCreateOptionsMenu returns it, so
        /// the options menu shows only while the drawer is open.
        /// </summary>
        public bool DrawerOpened { get; private set; }

        /// <summary>
        /// Static, so it is shared by every drawer activity and replaced each time any of them
        /// calls ReloadMenuItems.
        /// </summary>
        private static DrawerMenuAdapter _adapter;

        /// <summary>
        /// Subclasses return false to skip all drawer setup in OnCreate, which leaves the drawer
        /// fields null.
        /// </summary>
        protected virtual bool HasMenuNavigationDrawer => true;
        /// <summary>
        /// Picks the dual-pane layout in ContentLayout.
        /// </summary>
        protected virtual bool IsSupportingDualPane => false;
        protected virtual int DrawerMenuIcon => Resource.Drawable.button_menu;

        public static DrawerMenuAdapter GetMenu()
        {
            return _adapter;
        }

        protected override int ContentLayout
        {
            get { return IsSupportingDualPane ? Resource.Layout.drawer_dual_pane_base : Resource.Layout.drawer_base; }
        }

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);

            // If the Activity doesn't use the Navigation drawer return
            if (!HasMenuNavigationDrawer)
            {
                return;
            }

            // get our components from the layout
            _drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // if we're using a sliding drawer to display our primary
            // navigation, set up our drawer layout and list view.
            _drawerToggle = new DrawerListener(this, _drawer, DrawerMenuIcon, Resource.String.DrawerOpen,
                                               Resource.String.DrawerClose);

            // Each open or close flips DrawerOpened and calls InvalidateOptionsMenu, so
            // OnCreateOptionsMenu runs again with the new value.
            _drawerToggle.DrawerClosed += (c, e) =>
            {
                DrawerOpened = false;
                InvalidateOptionsMenu();
            };

            _drawerToggle.DrawerOpened += (c, e) =>
            {
                DrawerOpened = true;
                InvalidateOptionsMenu();
            };

            _drawerList = FindViewById<ListView>(Resource.Id.left_drawer);
            // The list has to be found before ReloadMenuItems below, which does nothing while
            // _drawerList is null.
            _drawerList.ItemClick += Item_Click;
            _drawer.AddDrawerListener(_drawerToggle);

            ReloadMenuItems();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (!HasMenuNavigationDrawer)
            {
                return;
            }
        }

        /// <summary>
        /// This method is used for responding to menu item clicks.
        /// </summary>
        protected async void Item_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Header rows are disabled by DrawerMenuAdapter.IsEnabled, so clicks come from link
            // rows; the adapter's indexer gives null for a position outside its list, which the
            // check below handles.
            LinkItem item = ((DrawerMenuAdapter)_drawerList.Adapter)[e.Position];
            if (item != null)
            {
                // The drawer is closed only for named items; a nameless item still goes to the
                // navigation service below with the drawer left open.
                if (!string.IsNullOrEmpty(item.Name))
                {
                    _drawer.CloseDrawer(_drawerList);
                }

                // The name match ignores case, so "uibasepdfdisplay" also takes the PDF path.
                if (!string.IsNullOrEmpty(item.Name) && item.Name.Equals("UIBasePdfDisplay", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // Any exception from the type check, the download or the activity start,
                        // including the unsupported type exception, ends up as a short toast with
                        // its message.
                        await DownloadAndDisplayFile(item);
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                    }
                }
                else
                {
                    IoC.ServiceFactory.Resolve<INavigationService>().StartView(item);
                }
                
            }
        }

        /// <summary>
        /// Accepts only a .pdf extension on the item's Data path and fetches the file through
        /// IFileStorageService. It then opens UIBasePdfDisplayActivity with a view intent whose
        /// data is the URI of the local file and whose file_display_name extra is the item title.
        /// </summary>
        private async Task DownloadAndDisplayFile(LinkItem linkItem)
        {
            // Example: Data "docs/Guide.PDF" gives ".pdf" after lower-casing and passes; a path
            // with no extension gives an empty string and throws.
            string extension = Path.GetExtension(linkItem.Data).ToLowerInvariant();
            if (!extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("Unsupported file type.");
            }
            DownloadFile result = await IoC.ServiceFactory.Resolve<IFileStorageService>()
                                           .GetFileAsync(linkItem.Data);
            Intent browserIntent = new Intent(this, typeof(UIBasePdfDisplayActivity));
            browserIntent.SetAction(Intent.ActionView);
            browserIntent.SetData(FileUtilities.GetUri(result.FullFileName));
            browserIntent.PutExtra("file_display_name", linkItem.Title);
            this.StartActivity(browserIntent);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            // If the Activity doesn't use the Navigation drawer return
            if (!HasMenuNavigationDrawer)
            {
                return;
            }
            // Relies on _drawerToggle from OnCreate, which is set here as long as
            // HasMenuNavigationDrawer gives the same answer as it did there.
            _drawerToggle.SyncState();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // If the Activity doesn't use the Navigation drawer return
            if (!HasMenuNavigationDrawer)
            {
                return;
            }

            _drawerToggle.OnConfigurationChanged(newConfig);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (!HasMenuNavigationDrawer)
            {
                return base.OnCreateOptionsMenu(menu);
            }

            // Returning false tells Android not to show the menu, so its items appear only while
            // the drawer is open; the drawer event handlers re-run this check through
            // InvalidateOptionsMenu.
            return DrawerOpened;
        }

        /// <summary>
        /// Handles the navigation drawer when it is toggled, if used and
        /// the home menu command.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (!HasMenuNavigationDrawer)
            {
                // Handle action buttons
                return base.OnOptionsItemSelected(item);
            }

            // The toggle sees the item first; when it reports the item handled, nothing else runs.
            if (_drawerToggle.OnOptionsItemSelected(item))
            {
                return true;
            }

            switch (item.ItemId)
            {
                // A home press the toggle did not handle is still reported as handled, and every
                // other item returns false without reaching base.
                case Android.Resource.Id.Home:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get the flyout menu items.
        /// </summary>
        virtual public List<LinkItem> GetFlyoutMenuItems()
        {
            // Virtual so a subclass can supply its own list; a null result is turned into an empty
            // list by DrawerMenuAdapter.
            return MenuService.GetFlyoutMenuItems(FlyoutMenuType);
        }

        public void ReloadMenuItems()
        {
            if (_drawerList != null)
            {
                // Each call replaces the shared static adapter, so GetMenu afterwards returns this
                // activity's items.
                _adapter = new DrawerMenuAdapter(this, GetFlyoutMenuItems());
                _drawerList.Adapter = _adapter;
            }
        }
    }
}
