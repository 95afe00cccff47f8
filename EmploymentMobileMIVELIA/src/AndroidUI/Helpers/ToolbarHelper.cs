using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Serilog;
using System;

namespace Employment.Mobile.MIVELIA.AndroidUI.Helpers
{
    public class ToolbarHelper
    {
        /// <summary>
        /// Creates a native Android bottom toolbar
        /// </summary>
        public static void InitBottomToolbar(Activity activity, ViewGroup parentViewGroup, bool hideToolbar = false)
        {
            // If we are not authenticated, we should "require" that login is not bypassed
            hideToolbar = !AuthenticationController.IsAuthenticated || hideToolbar;
            // Standardise on LinkItem as a navigation target, as the reuse flag is required to stop the navigation stack from being flooded w/ landing pages
            InitBottomToolbar(activity, parentViewGroup, hideToolbar, (tag) => activity.StartView(new LinkItem(tag, tag) { ReuseAndroidScreen = true }));
        }

        /// <summary>
        /// Creates a native Android bottom toolbar
        /// </summary>
        public static void InitBottomToolbar(Activity activity, ViewGroup parentViewGroup, bool hideToolbar, Action<string> action)
        {
            // Nothing is added when either argument is missing or on API levels below 21, so
            // callers cannot rely on a toolbar being present.
            if (activity == null || parentViewGroup == null || (int)Build.VERSION.SdkInt < 21)
            {
                return;
            }
            Log.Verbose("ToolbarHelper.InitBottomToolbar: " + (hideToolbar ? "Hiding" : "Showing") + " toolbar for page " + activity.Class.SimpleName);
            // AdjustNothing keeps the soft keyboard from resizing or panning the window, so the
            // bottom toolbar is not pushed up over content.
            activity.Window?.SetSoftInputMode(SoftInput.AdjustNothing);
            // Inflate the native toolbar
            Toolbar toolbar = (Toolbar)((LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService)).Inflate(Base.AndroidUI.Resource.Layout.toolbar, parentViewGroup, false);
            // The view is added before the null check; the check only guards the menu and layout
            // work that follows.
            parentViewGroup.AddView(toolbar);

            if (toolbar == null)
            {
                Log.Error("ToolbarHelper.InitBottomToolbar: Failed to inflate bottom toolbar, aborting init");
                return;
            }
            toolbar.InflateMenu(Resource.Menu.bottom_toolbar_menu);
            // Get screen dimensions
            Display display = activity.WindowManager.DefaultDisplay;
            Android.Util.DisplayMetrics displaymetrics = new Android.Util.DisplayMetrics();
            display.GetMetrics(displaymetrics);
            // Eliminate spacing from edges
            toolbar.SetContentInsetsAbsolute(10, 10);
            // In order to evenly space buttons, we need to change the layout parameters
            int menuChildCount = toolbar.ChildCount;
            int width = displaymetrics.WidthPixels;
            // A hidden toolbar still gets its buttons laid out and wired, so showing it later
            // needs no second init.
            toolbar.Visibility = hideToolbar ? ViewStates.Gone : ViewStates.Visible;
            // Each child that is a ViewGroup holds menu item views; non-group children are
            // skipped.
            for (int k = 0; k < menuChildCount; k++)
            {
                View mView = toolbar.GetChildAt(k);
                if ((mView as ViewGroup) != null)
                {
                    // Each button gets an equal share of the screen width, e.g. 1080 pixels over 5
                    // items gives 216 pixels each; an empty group would divide by zero.
                    int itemholders = (mView as ViewGroup).ChildCount;
                    // This determines the form factor for any buttons in this view group
                    ActionMenuView.LayoutParams p = new ActionMenuView.LayoutParams(width / itemholders, ViewGroup.LayoutParams.WrapContent);
                    // Apply this form factor to all buttons
                    for (int j = 0; j < itemholders; j++)
                    {
                        var controlview = (mView as ViewGroup).GetChildAt(j);
                        // Only RelativeLayout items are sized and made clickable; other children
                        // keep their own layout.
                        if (controlview as RelativeLayout != null)
                        {
                            controlview.LayoutParameters = p;

                            // Assign a button press event
                            controlview.Click += delegate (object sender, EventArgs e)
                            {
                                // The view's Tag is the navigation target passed to the action, so
                                // each menu item layout must set a string tag.
                                string tag = (string)(sender as RelativeLayout).Tag;
                                Log.Verbose("ToolbarHelper.InitBottomToolbar: Bottom toolbar pressed: " + tag);
                                action?.Invoke(tag);
                            };
                        }
                    }
                }
            }
        }
    }
}
