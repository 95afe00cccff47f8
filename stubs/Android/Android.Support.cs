// Part of the Android host stand-in: the support libraries (Android.Support.V4.App/Content/View/
// Widget, Android.Support.CustomTabs) the app's code uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
    /// <summary>An activity with the support fragment manager (the same fragments as FragmentManager).</summary>
    public class FragmentActivity : Activity
    {
        public FragmentActivity() { }
        public FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Each read builds a new FragmentManager, whereas Android's FragmentActivity hands back
        /// the same manager every time.
        /// </summary>
        public FragmentManager SupportFragmentManager => new FragmentManager(this);
    }

    /// <summary>A support fragment (run by the same fragment machinery as Android.App.Fragment).</summary>
    public class Fragment : Android.App.Fragment
    {
    }

    public class FragmentManager : Android.App.FragmentManager
    {
        internal FragmentManager(Android.App.Activity owner) : base(owner) { }
        public new FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    public class FragmentTransaction : Android.App.FragmentTransaction
    {
        internal FragmentTransaction(FragmentManager manager) : base(manager) { }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) { base.Add(containerViewId, fragment); return this; }
    }

    /// <summary>Builds notifications (posted through NotificationManager/NotificationManagerCompat).</summary>
    public class NotificationCompat : Java.Lang.Object
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification n);
        }

        public class BigTextStyle : Style
        {
            string text;
            public BigTextStyle BigText(string cs) { text = cs; return this; }
            internal override void Apply(Notification n) => n.BigText = text;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            Style style;
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }
            public Builder SetStyle(Style s) { style = s; return this; }
            /// <summary>
            /// The time is ignored and the notification keeps no timestamp, unlike Android, which
            /// stores it as the notification's when.
            /// </summary>
            public Builder SetWhen(long when) => this;
            public Notification Build() { style?.Apply(n); return n; }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Notification notification) => AndroidHost.Notify(id, null, notification);
    }

    /// <summary>A back stack of intents; its PendingIntent starts them in order.</summary>
    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly Context context;
        readonly List<Intent> intents = new List<Intent>();
        TaskStackBuilder(Context context) { this.context = context; }
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);
        public TaskStackBuilder AddNextIntent(Intent nextIntent) { intents.Add(nextIntent); return this; }
        /// <summary>
        /// Only the intent itself is added, whereas Android also adds the parent activities
        /// declared in the manifest ahead of it.
        /// </summary>
        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent) => AddNextIntent(nextIntent);
        public PendingIntent GetPendingIntent(int requestCode, int flags)
        {
            // The request code and flags are ignored. An empty builder still yields a
            // PendingIntent here, while Android throws IllegalStateException when no intents were
            // added.
            var list = intents.Select(i => new Intent(i)).ToArray();
            if (list.Length > 0) list[0].AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            return PendingIntent.GetActivities(context, list);
        }
    }

    /// <summary>Opens and closes a DrawerLayout from the action bar's home button.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        readonly Android.App.Activity activity;
        readonly Android.Support.V4.Widget.DrawerLayout drawer;

        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int drawerImageRes, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.activity = activity;
            drawer = drawerLayout;
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;
        public virtual void OnDrawerOpened(Android.Views.View drawerView) { }
        public virtual void OnDrawerClosed(Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
        /// <summary>
        /// This does nothing, whereas Android updates the drawer indicator to match whether the
        /// drawer is open.
        /// </summary>
        public void SyncState() { }
        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        /// <summary>The home button toggles the drawer.</summary>
        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled || drawer == null) return false;
            var panel = drawer.DrawerView;
            if (panel == null) return false;
            if (drawer.IsDrawerOpen(panel)) drawer.CloseDrawer(panel); else drawer.OpenDrawer(panel);
            return true;
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();
    }

    /// <summary>Hands out content:// URIs for files (ContentResolver opens them again).</summary>
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// Any file is mapped under "/root" by its absolute path. Android's FileProvider maps only
        /// paths listed in its XML configuration and throws IllegalArgumentException for a file
        /// outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/root" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));
    }
}

namespace Android.Support.V4.View
{
    public class MenuItemCompat : Java.Lang.Object
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IMenuItem, string> descriptions = new System.Runtime.CompilerServices.ConditionalWeakTable<IMenuItem, string>();
        public static IMenuItem SetContentDescription(IMenuItem item, string contentDescription)
        {
            descriptions.Remove(item);
            descriptions.Add(item, contentDescription);
            return item;
        }

        /// <summary>The content description set (stand-in: readable by a test).</summary>
        public static string GetContentDescription(IMenuItem item) => descriptions.TryGetValue(item, out var d) ? d : null;
    }

    public class ViewCompat : Java.Lang.Object
    {
        /// <summary>Whether the view can scroll further (direction &lt; 0: up); the stand-in's views are never scrolled.</summary>
        public static bool CanScrollVertically(Android.Views.View v, int direction) => direction > 0 && v is Android.Widget.AbsListView l && l.Count > 0;
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;
        public const int PositionUnchanged = -1;
        internal event Action Changed;

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>Pages through an adapter; the current page's item is instantiated into the pager.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        Java.Lang.Object currentObject;
        int current;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) adapter.Changed -= Populate;
                adapter = value;
                if (adapter != null) adapter.Changed += Populate;
                current = 0;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => current;
            set => SetCurrentItem(value, false);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            current = Math.Max(0, Math.Min(item, adapter.Count - 1));
            Populate();
        }

        void Populate()
        {
            // GetItemPosition is never consulted: every change destroys and rebuilds the current
            // page. Android keeps pages whose position is reported unchanged.
            if (currentObject != null && adapter != null) adapter.DestroyItem(this, Math.Min(current, Math.Max(0, adapter.Count - 1)), currentObject);
            currentObject = null;
            RemoveAllViews();
            if (adapter == null || adapter.Count == 0) return;
            current = Math.Min(current, adapter.Count - 1);
            // Only the current page is instantiated, whereas Android's ViewPager also keeps the
            // neighbouring pages (one on each side by default).
            currentObject = adapter.InstantiateItem(this, current);
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>A layout whose drawer panel opens and closes (telling its listeners).</summary>
    public class DrawerLayout : ViewGroup
    {
        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
        readonly HashSet<Android.Views.View> open = new HashSet<Android.Views.View>();

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The drawer panel: the second child, as in the app's drawer layouts.</summary>
        internal Android.Views.View DrawerView => ChildCount > 1 ? GetChildAt(1) : null;

        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);
        public bool IsDrawerOpen(Android.Views.View drawer) => drawer != null && open.Contains(drawer);

        public void OpenDrawer(Android.Views.View drawer)
        {
            // The drawer opens at once and only OnDrawerOpened is called. Android animates the
            // drawer and also reports OnDrawerSlide and OnDrawerStateChanged.
            if (drawer == null || !open.Add(drawer)) return;
            foreach (var l in listeners.ToList()) l.OnDrawerOpened(drawer);
        }

        public void CloseDrawer(Android.Views.View drawer)
        {
            if (drawer == null || !open.Remove(drawer)) return;
            foreach (var l in listeners.ToList()) l.OnDrawerClosed(drawer);
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(Android.Views.View drawerView);
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// This always returns false, whereas Android checks whether the child can still scroll up.
        /// </summary>
        public virtual bool CanChildScrollUp() => false;
    }
}

namespace Android.Support.CustomTabs
{
    public class CustomTabsClient : Java.Lang.Object { }

    public class CustomTabsIntent : Java.Lang.Object { }

    public delegate void CustomTabsServiceConnectedDelegate(ComponentName name, CustomTabsClient client);

    /// <summary>Custom tabs: the device's browser opens the URL (an external intent on the stand-in).</summary>
    public class CustomTabsActivityManager : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        public CustomTabsActivityManager(Android.App.Activity parentActivity) { activity = parentActivity; }

        public event CustomTabsServiceConnectedDelegate CustomTabsServiceConnected;

        public bool BindService(string packageName = null)
        {
            AndroidHost.Post(() => CustomTabsServiceConnected?.Invoke(new ComponentName("android.host.browser", "CustomTabsService"), new CustomTabsClient()));
            return true;
        }

        public void LaunchUrl(string url, CustomTabsIntent customTabsIntent = null) =>
            activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
    }
}
