// Part of the Android host stand-in: Android.Views (views keep what is set on them; clicks and
// touches raise their events), Android.Views.InputMethods and Android.Views.Animations.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Right = 5, CenterVertical = 16, Center = 17 }

    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum SoftInput { AdjustNothing = 48 }

    public enum MotionEventActions { Down = 0, Up = 1 }

    public class InflateException : Java.Lang.Throwable
    {
        public InflateException(string message) : base(message) { }
    }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    /// <summary>A view: an object that keeps what is set on it; clicks and touches raise its events.</summary>
    public class View : Java.Lang.Object
    {
        IOnTouchListener touchListener;
        Drawable background;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context { get; private set; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public Java.Lang.Object Tag { get; set; }
        /// <summary>The description set in the layout (stand-in: readable by a test).</summary>
        public string ContentDescription { get; private set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ViewOutlineProvider OutlineProvider { get; set; } = ViewOutlineProvider.Background;
        public bool ClipToOutline { get; set; }
        /// <summary>0: the stand-in lays nothing out.</summary>
        public int Height => 0;
        public Resources Resources => Context?.Resources ?? Resources.System;
        /// <summary>
        /// A new token object is created on each read, whereas Android gives one token per attached
        /// window.
        /// </summary>
        public IBinder WindowToken => RootView is View root && Context is App.Activity a && a.Window.DecorView == root ? new WindowTokenBinder() : null;
        View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
        bool IsShown => Visibility == ViewStates.Visible && (Parent as View)?.IsShown != false;

        public Drawable Background
        {
            get => background ?? (background = new Drawable());
            set => background = value;
        }

        sealed class WindowTokenBinder : Java.Lang.Object, IBinder { }

        public event EventHandler Click;

        public bool HasOnClickListeners => Click != null;

        public void SetOnClickListener(IOnClickListener l)
        {
            Clickable = true;
            // Each call adds another handler and a null listener removes nothing, whereas Android
            // keeps one listener and replaces it (null clears it).
            if (l != null) Click += (s, e) => l.OnClick(this);
        }

        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        /// <summary>A tap: raises Click (what a person's tap does).</summary>
        public bool PerformClick()
        {
            // A disabled view ignores the call here, whereas Android's performClick runs the
            // listener whatever the enabled state.
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && Enabled && touchListener.OnTouch(this, e)) return true;
            // An Up alone counts as a tap here, with no preceding Down and no check of where the
            // touch landed, unlike Android.
            if (e.Action == MotionEventActions.Up && (Clickable || HasOnClickListeners)) return PerformClick();
            return Clickable;
        }

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;

        public bool RequestFocus()
        {
            // Focusability is not checked, whereas Android refuses focus to a view that is not
            // focusable.
            if (!Enabled || Visibility != ViewStates.Visible) return false;
            if (Context is App.Activity a) a.CurrentFocus = this;
            return true;
        }

        public void ClearFocus()
        {
            if (Context is App.Activity a && a.CurrentFocus == this) a.CurrentFocus = null;
        }

        public bool GetGlobalVisibleRect(Rect r)
        {
            // The rect is always empty because nothing is laid out. Only the visibility of the
            // view and its parents decides the result.
            r.Set(0, 0, 0, 0);
            return IsShown;
        }

        public virtual void RequestLayout() { }

        /// <summary>
        /// Padding is ignored.
        /// </summary>
        public virtual void SetPadding(int left, int top, int right, int bottom) { }
        public void SetBackgroundResource(int resid) => Background = new Drawable { ResourceId = resid };
        public void SetBackgroundColor(Color color) => Background = new Drawable { Color = color };

        /// <summary>Runs the animation to its end on the main thread (no frames are drawn).</summary>
        public void StartAnimation(Animation animation) => AndroidHost.Post(() => animation.RunOn(this));

        /// <summary>Applies the attributes of a layout element (id, visibility, tag, content description, enabled).</summary>
        internal virtual void ApplyAttributes(XmlAttributeSet a)
        {
            var id = a.Android("id");
            if (id != null) Id = ResourceRegistry.Resolve(id);
            switch (a.Android("visibility"))
            {
                case "gone": Visibility = ViewStates.Gone; break;
                case "invisible": Visibility = ViewStates.Invisible; break;
            }
            var tag = a.Android("tag");
            if (tag != null) Tag = ResourceRegistry.Text(tag);
            var description = a.Android("contentDescription");
            if (description != null) ContentDescription = ResourceRegistry.Text(description);
            if (a.Android("enabled") == "false") Enabled = false;
            if (a.Android("clickable") == "true") Clickable = true;
        }

        internal virtual string DescribeText() => ContentDescription;

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
    }

    /// <summary>A view holding child views.</summary>
    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        public void AddView(View child) => AddView(child, child.LayoutParameters);

        public void AddView(View child, LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (@params != null) child.LayoutParameters = @params;
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var c in children) c.Parent = null;
            children.Clear();
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);

        internal override View FindViewTraversal(int id)
        {
            if (id == Id) return this;
            foreach (var c in children.ToList())
            {
                var found = c.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int BottomMargin { get; set; }
        }
    }

    /// <summary>The activity's (or dialog's) window: DecorView holds the content frame (android.R.id.content).</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            var decor = new Widget.FrameLayout(context);
            Content = new Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            decor.AddView(Content);
            DecorView = decor;
        }

        internal Widget.FrameLayout Content { get; }
        internal View DecorView { get; }
        /// <summary>The mode set (stand-in: readable by a test).</summary>
        public SoftInput SoftInputMode { get; private set; }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var m = Resources.System.DisplayMetrics;
            outMetrics.Density = m.Density; outMetrics.DensityDpi = m.DensityDpi; outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels;
        }
    }

    /// <summary>Builds views from the app's layout resources (see AndroidHost.RegisterResources).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        public LayoutInflater(Context context) { Context = context; }
        Context Context { get; }
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => LayoutBuilder.Inflate(Context, resource, root, attachToRoot);
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }
        public void Inflate(int menuRes, IMenu menu) => LayoutBuilder.InflateMenu(context, menuRes, menu);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
    }

    public interface ISubMenu : IMenu { }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsChecked { get; }
        ISubMenu SubMenu { get; }
        View ActionView { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
    }

    /// <summary>A menu as inflated or built; the activity's options menu is one (Activity.OptionsMenu).</summary>
    public class Menu : Java.Lang.Object, ISubMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();
        public IReadOnlyList<MenuItem> Items => items;
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title) { GroupId = groupId };
            items.Add(item);
            return item;
        }
        /// <summary>The item with the id, in this menu or its sub-menus (as Android's findItem searches).</summary>
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id) ?? items.Select(i => i.SubMenu?.FindItem(id)).FirstOrDefault(i => i != null);
        public IMenuItem GetItem(int index) => items[index];
        public int Size() => items.Count;
        /// <summary>
        /// The exclusive flag is ignored, so checking one item never unchecks the others in its
        /// group, unlike Android's exclusive groups.
        /// </summary>
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) { foreach (var i in items.Where(i => i.GroupId == group)) i.SetCheckable(checkable); }
        public override string ToString() => string.Join(", ", items.Where(i => i.IsVisible));
    }

    /// <summary>A menu item; what the app sets stays readable (title, checked, visible, enabled, icon, sub-menu).</summary>
    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title) { ItemId = itemId; Title = title; }
        public int ItemId { get; }
        public int GroupId { get; internal set; }
        public string Title { get; private set; }
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public bool IsVisible { get; internal set; } = true;
        public bool IsEnabled { get; internal set; } = true;
        public int IconResourceId { get; private set; }
        public View ActionView { get; internal set; }
        public ISubMenu SubMenu { get; internal set; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetIcon(int iconRes) { IconResourceId = iconRes; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public Drawable Icon { get; private set; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public override string ToString() => Title ?? ResourceRegistry.NameOf(ItemId);
    }

    public class MotionEvent : Java.Lang.Object
    {
        MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = x; RawY = y; }
        /// <summary>A touch at screen position (x, y), for a test to dispatch.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
        public MotionEventActions Action { get; }
        public float RawX { get; }
        public float RawY { get; }
        public float GetX() => RawX;
        public float GetY() => RawY;
    }

    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
    }

    public sealed class Outline : Java.Lang.Object
    {
        /// <summary>
        /// No outline is recorded, so clipping to an outline has no effect here.
        /// </summary>
        public void SetRoundRect(Rect rect, float radius) { }
    }

    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        internal static ViewOutlineProvider Background { get; } = new BoundsProvider();
        public abstract void GetOutline(View view, Outline outline);

        sealed class BoundsProvider : ViewOutlineProvider
        {
            public override void GetOutline(View view, Outline outline) => outline.SetRoundRect(new Rect(), 0);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ShowFlags { Forced = 2 }

    [Flags]
    public enum HideSoftInputFlags { ImplicitOnly = 1 }

    public enum ImeAction { Next = 5, Done = 6 }

    /// <summary>The soft keyboard: only whether it is shown.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Whether the stand-in keyboard is up.</summary>
        public static bool KeyboardShown { get; private set; }
        public bool ShowSoftInput(View view, ShowFlags flags) { KeyboardShown = true; return true; }
        /// <summary>
        /// The window token is not checked, and KeyboardShown is static, so one keyboard flag is
        /// shared by every manager and window.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = KeyboardShown; KeyboardShown = false; return was; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => KeyboardShown = !KeyboardShown;
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator { }

    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public DecelerateInterpolator(float factor) { }
    }

    public class Transformation : Java.Lang.Object { }

    /// <summary>An animation the host runs straight to its last frame (ApplyTransformation(1)); nothing is drawn.</summary>
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public IInterpolator Interpolator { get; set; }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }

        /// <summary>
        /// Duration, start offset and interpolator are ignored; only the last frame is applied.
        /// </summary>
        internal void RunOn(View view) => ApplyTransformation(1f, new Transformation());
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// The alpha values are ignored and the view's transparency never changes, unlike Android's
        /// AlphaAnimation.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }
}
