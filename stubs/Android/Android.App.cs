// Part of the Android host stand-in: Android.App (activities, the application, dialogs, fragments,
// the action bar, notifications, alarms, services and the manifest attributes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    // ------------------------------------------------------------------ manifest attributes

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// The actions are dropped in this stub; Xamarin.Android keeps them on the attribute for
        /// the manifest.
        /// </summary>
        public IntentFilterAttribute(string[] actions) { }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
    }

    // ------------------------------------------------------------------ application

    public class Application : ContextWrapper
    {
        /// <summary>
        /// Before an Application object is set, Application.Context gives this bare ContextWrapper
        /// in this stub, whereas on Android it is always the app's own application context.
        /// </summary>
        static readonly Context defaultContext = new ContextWrapper();
        internal static Application Current;
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        /// <summary>The application context (the app object once it is created).</summary>
        public static Context Context => (Context)Current ?? defaultContext;

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (callbacks) callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (callbacks) callbacks.Remove(callback); }

        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            var app = Current;
            if (app == null) return;
            List<IActivityLifecycleCallbacks> list;
            lock (app.callbacks) list = app.callbacks.ToList();
            foreach (var c in list) call(c);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    // ------------------------------------------------------------------ activity

    /// <summary>
    /// A screen. The host creates it for an Intent and runs its lifecycle (see AndroidHost); its
    /// views come from SetContentView and live under Window.DecorView.
    /// </summary>
    public class Activity : ContextWrapper
    {
        string title;
        ActionBar actionBar;
        Window window;
        bool stopped;
        internal bool Created, Started, Resumed;
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        public Activity() { }
        public Activity(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Intent Intent { get; set; }
        public Application Application => Application.Current;
        public override Context ApplicationContext => (Context)Application.Current ?? this;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; private set; }
        public Window Window => window ?? (window = new Window(this));
        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager => new FragmentManager(this);
        public ActionBar ActionBar => actionBar ?? (actionBar = new ActionBar(this));

        /// <summary>The view that has focus (set by View.RequestFocus).</summary>
        public View CurrentFocus { get; internal set; }

        /// <summary>The options menu as built by OnCreateOptionsMenu/OnPrepareOptionsMenu (the stand-in's action bar).</summary>
        public Menu OptionsMenu { get; private set; }

        internal bool NoHistory => GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

        public string Title
        {
            get => title ?? GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? Host.Manifest.Label;
            set => title = value;
        }

        // ---- lifecycle, as the subclasses override it

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Application.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) => Application.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnDetachedFromWindow() { }
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);

        // ---- what the activity does

        public virtual void SetContentView(int layoutResID)
        {
            Window.Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => Window.Content.AddView(view, @params);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidHost.Post(() => AndroidHost.Destroy(this));
        }

        public void SetResult([GeneratedEnum] Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);

        /// <summary>Runs at once on the main thread, else queues it there.</summary>
        public void RunOnUiThread(Action action)
        {
            if (AndroidHost.IsMainThread) action();
            else AndroidHost.Post(action);
        }

        public void InvalidateOptionsMenu()
        {
            if (Created) AndroidHost.Post(() => { if (!IsDestroyed) BuildOptionsMenu(); });
        }

        // ---- driven by the host

        internal void Attach(Intent intent, Activity caller, int requestCode)
        {
            Intent = intent;
            Caller = caller;
            RequestCode = requestCode;
        }

        internal void PerformCreate(Bundle state)
        {
            Created = true;
            OnCreate(state);
        }

        internal void PerformPostCreate(Bundle state) => OnPostCreate(state);

        internal void PerformStart()
        {
            if (Started || IsDestroyed) return;
            Started = true;
            OnStart();
            FragmentManager.MoveAll(this);
        }

        internal void PerformResume()
        {
            if (Resumed || IsDestroyed) return;
            Resumed = true;
            OnResume();
            FragmentManager.MoveAll(this);
            if (OptionsMenu == null) BuildOptionsMenu();
            AndroidHost.Record("activity-resumed", GetType().Name + " \"" + Title + "\"", this);
        }

        internal void PerformPause()
        {
            if (!Resumed) return;
            Resumed = false;
            FragmentManager.MoveAll(this);
            OnPause();
        }

        internal void PerformStop()
        {
            if (!Started) return;
            Started = false;
            stopped = true;
            FragmentManager.MoveAll(this);
            OnStop();
        }

        internal void PerformDestroy()
        {
            IsDestroyed = true;
            FragmentManager.MoveAll(this);
            OnDetachedFromWindow();
            OnDestroy();
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal bool PerformOptionsItemSelected(IMenuItem item)
        {
            if (OnOptionsItemSelected(item)) return true;
            foreach (var f in Fragments.ToList())
                if (f.HasOptionsMenu && f.IsAdded && f.OnOptionsItemSelected(item)) return true;
            return false;
        }

        internal void BuildOptionsMenu()
        {
            var menu = new Menu();
            if (OnCreateOptionsMenu(menu))
                foreach (var f in Fragments.Where(f => f.HasOptionsMenu && f.IsAdded).ToList()) f.OnCreateOptionsMenu(menu, MenuInflater);
            OptionsMenu = OnPrepareOptionsMenu(menu) ? menu : new Menu();
        }

        public override string ToString() => GetType().Name + " \"" + Title + "\"";
    }

    // ------------------------------------------------------------------ action bar

    /// <summary>Keeps what the activity sets on its action bar.</summary>
    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;
        internal ActionBar(Activity activity) { this.activity = activity; }

        public string Title { get => activity.Title; set => activity.Title = value; }
        public bool DisplayHomeAsUp { get; private set; }
        public bool HomeButtonEnabled { get; private set; }
        public string HomeActionContentDescription { get; private set; }
        public View CustomView { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;
        public void SetHomeButtonEnabled(bool enabled) => HomeButtonEnabled = enabled;
        /// <summary>
        /// These four setters do nothing in this stub, while on Android they change what the action
        /// bar shows.
        /// </summary>
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetDisplayUseLogoEnabled(bool useLogo) { }
        public void SetDisplayShowCustomEnabled(bool showCustom) { }
        public void SetHomeActionContentDescription(string description) => HomeActionContentDescription = description;
        public void SetCustomView(View view, LayoutParams layoutParams) { CustomView = view; view.LayoutParameters = layoutParams; }

        public class Tab : Java.Lang.Object { }

        public interface ITabListener
        {
            void OnTabReselected(Tab tab, FragmentTransaction ft);
            void OnTabSelected(Tab tab, FragmentTransaction ft);
            void OnTabUnselected(Tab tab, FragmentTransaction ft);
        }

        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>
            /// The gravity argument is ignored here; Android's ActionBar.LayoutParams stores it to
            /// place the custom view.
            /// </summary>
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { }
        }
    }

    // ------------------------------------------------------------------ dialogs

    /// <summary>A window over the activity; the host lists it while it shows (AndroidHost.Dialogs).</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; OwnerActivity = context as Activity; }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Context Context { get; private set; }
        public Activity OwnerActivity { get; set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        /// <summary>The dialog's title as set (stand-in: readable by a test).</summary>
        public string Title { get; private set; }
        /// <summary>The dialog's view tree (stand-in: readable by a test).</summary>
        public View ContentView { get; private set; }

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetTitle(string title) => Title = title;
        /// <summary>
        /// Any feature is accepted and nothing about the dialog changes in this stub; on Android
        /// the request alters the dialog's window.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;
        internal void SetContentView(View view) => ContentView = view;

        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            AndroidHost.DialogShown(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.DialogDismissed(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            if (!IsShowing) return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public override string ToString() => GetType().Name + (Title != null ? " \"" + Title + "\"" : string.Empty);
    }

    /// <summary>
    /// A dialog with title, message, list items, a custom view and up to three buttons. Its view
    /// tree is built on Show: GetButton(DialogButtonType).PerformClick() or
    /// ListView.PerformItemClick press them as a person would.
    /// </summary>
    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();
        string[] items;
        EventHandler<DialogClickEventArgs> itemsHandler;
        View customView;

        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The message as set (stand-in: readable by a test).</summary>
        public string Message { get; private set; }
        public IReadOnlyList<string> Items => items;
        public ListView ListView { get; private set; }

        public void SetMessage(string message) => Message = message;
        public virtual void SetView(View view) => customView = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);
        internal void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemsHandler = handler; }

        /// <summary>The Button of DialogButtonType Positive, Negative or Neutral, once shown (PerformClick presses it).</summary>
        public Button GetButton(int whichButton) => buttonViews.TryGetValue(whichButton, out var b) ? b : null;
        public Button GetButton(DialogButtonType whichButton) => GetButton((int)whichButton);

        public override void Show()
        {
            // The view tree is built only on the first Show, so a message set afterwards is not
            // shown, while Android's SetMessage updates a dialog that is already showing.
            if (!IsShowing && ContentView == null) SetContentView(Build());
            base.Show();
        }

        View Build()
        {
            var ctx = Context;
            var layout = new LinearLayout(ctx) { Orientation = Android.Widget.Orientation.Vertical };
            if (Title != null) layout.AddView(new TextView(ctx) { Id = ResourceRegistry.AlertTitleId, Text = Title });
            if (Message != null) layout.AddView(new TextView(ctx) { Id = ResourceRegistry.MessageId, Text = Message });
            if (customView != null) layout.AddView(customView);
            if (items != null)
            {
                ListView = new ListView(ctx) { Adapter = new ArrayAdapter<string>(ctx, Android.Resource.Layout.SimpleSpinnerItem, items) };
                ListView.ItemClick += (s, e) =>
                {
                    itemsHandler?.Invoke(this, new DialogClickEventArgs(e.Position));
                    Dismiss();
                };
                layout.AddView(ListView);
            }
            // Only Positive and Negative get views here; a Neutral button given to SetButton is
            // kept but never shown, so GetButton(Neutral) returns null, whereas Android shows it.
            foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative })
            {
                if (!buttons.TryGetValue((int)which, out var b)) continue;
                var id = which == DialogButtonType.Positive ? ResourceRegistry.Button1 : ResourceRegistry.Button2;
                var button = new Button(ctx) { Id = id, Text = b.text };
                button.Click += (s, e) =>
                {
                    b.handler?.Invoke(this, new DialogClickEventArgs((int)which));
                    Dismiss();
                };
                buttonViews[(int)which] = button;
                layout.AddView(button);
            }
            return layout;
        }

        public override string ToString() =>
            base.ToString() + (Message != null ? ": " + Message : string.Empty)
            + (items != null ? " [" + string.Join(" | ", items) + "]" : string.Empty)
            + (buttons.Count > 0 ? " {" + string.Join(", ", buttons.OrderByDescending(b => b.Key).Select(b => b.Value.text)) + "}" : string.Empty);

        public class Builder : Java.Lang.Object
        {
            string title, message, positive, negative;
            EventHandler<DialogClickEventArgs> onPositive, onNegative, onItem;
            string[] items;
            View view;
            bool cancelable = true;

            readonly Context context;

            public Builder(Context context) { this.context = context; }

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            /// <summary>
            /// The icon is ignored in this stub; Android shows it beside the title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = text; onPositive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negative = text; onNegative = handler; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; onItem = handler; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context);
                if (title != null) d.SetTitle(title);
                d.SetMessage(message);
                d.SetCancelable(cancelable);
                if (view != null) d.SetView(view);
                if (items != null) d.SetItems(items, onItem);
                if (positive != null) d.SetButton((int)DialogButtonType.Positive, positive, onPositive);
                if (negative != null) d.SetButton((int)DialogButtonType.Negative, negative, onNegative);
                return d;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    /// <summary>A date dialog; its positive button reports the DatePicker's date (month 0-based).</summary>
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.DateTime = new DateTime(year, monthOfYear + 1, dayOfMonth);
            SetView(DatePicker);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke(DatePicker, new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : this(context, (s, e) => listener?.OnDateSet((DatePicker)s, e.Year, e.MonthOfYear, e.DayOfMonth), year, monthOfYear, dayOfMonth) { }

        public DatePicker DatePicker { get; }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    /// <summary>A time dialog; its positive button reports the TimePicker's time.</summary>
    public class TimePickerDialog : AlertDialog
    {
        TimePicker picker;

        /// <summary>
        /// is24HourView is ignored in this stub; Android uses it to pick a 24-hour or 12-hour
        /// clock.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            picker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
            SetView(picker);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => callBack?.Invoke(picker, new TimeSetEventArgs(picker.Hour, picker.Minute)));
            SetButton((int)DialogButtonType.Negative, "Cancel", null);
        }

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
            : this(context, (s, e) => listener?.OnTimeSet((TimePicker)s, e.HourOfDay, e.Minute), hourOfDay, minute, is24HourView) { }

        protected TimePickerDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public TimePicker TimePicker => picker;

        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    // ------------------------------------------------------------------ fragments

    /// <summary>A part of an activity's screen, moved through its lifecycle with the activity's.</summary>
    public class Fragment : Java.Lang.Object
    {
        internal int State;          // 0 none, 1 created (view made), 2 started, 3 resumed
        internal int ContainerId;
        internal bool Removed;
        internal Activity Host;

        public Fragment() { }
        public Fragment(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Activity Activity => Host;
        public Context Context => Host;
        public Bundle Arguments { get; set; }
        internal string Tag;
        internal View View;
        internal bool IsDetached;
        internal bool HasOptionsMenu;
        public bool IsAdded => Host != null && !Removed;
        public Resources Resources => Host?.Resources ?? Resources.System;
        internal FragmentManager FragmentManager => new FragmentManager(Host);

        public void SetHasOptionsMenu(bool hasMenu)
        {
            HasOptionsMenu = hasMenu;
            Host?.InvalidateOptionsMenu();
        }

        /// <summary>
        /// With no host this throws NullReferenceException in this stub, whereas Android throws
        /// IllegalStateException for a fragment not attached to an activity.
        /// </summary>
        public void StartActivity(Intent intent) => Host.StartActivity(intent);

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal virtual void MakeView()
        {
            var container = ContainerId != 0 ? Host.FindViewById(ContainerId) as ViewGroup : null;
            // The saved-state Bundle is always null here, and OnViewCreated and OnActivityCreated
            // below get null too; Android passes the Bundle saved before the fragment was
            // recreated.
            View = OnCreateView(new LayoutInflater(Host), container, null);
            if (View != null)
            {
                if (View.Parent == null && container != null) container.AddView(View);
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
        }

        internal void RemoveView()
        {
            if (View == null) return;
            (View.Parent as ViewGroup)?.RemoveView(View);
            View = null;
        }

        /// <summary>Moves the fragment up or down to the lifecycle state given.</summary>
        internal void MoveTo(int target)
        {
            if (IsDetached && target > 0) target = 0;
            while (State < target)
            {
                switch (State)
                {
                    case 0:
                        // Both overloads are called, Activity first; on Android only
                        // OnAttach(Context) is called by the system and its base version calls
                        // OnAttach(Activity), so an override that skips base would not reach the
                        // other there.
                        OnAttach(Host);
                        OnAttach((Context)Host);
                        OnCreate(null);
                        MakeView();
                        break;
                    case 1: OnStart(); break;
                    case 2: OnResume(); break;
                }
                State++;
            }
            while (State > target)
            {
                switch (State)
                {
                    case 3: OnPause(); break;
                    case 2: OnStop(); break;
                    case 1:
                        RemoveView();
                        if (!IsDetached) OnDestroy();
                        break;
                }
                State--;
            }
        }
    }

    public class DialogFragment : Fragment
    {
        Dialog dialog;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        /// <summary>Adds the fragment; its dialog shows when the fragment starts.</summary>
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        internal override void MakeView()
        {
            // OnCreateView is not called for a DialogFragment in this stub, so a view returned
            // from it never reaches the dialog; Android places that view in the dialog it creates.
            dialog = OnCreateDialog(null);
            dialog.DismissEvent += (s, e) => { if (IsAdded && State > 0) FragmentManager.BeginTransaction().Remove(this).Commit(); };
            OnActivityCreated(null);
        }

        public override void OnStart()
        {
            base.OnStart();
            dialog?.Show();
        }

        public override void OnStop()
        {
            base.OnStop();
            // This stub dismisses the dialog where Android only hides it, so when the activity
            // stops, the DismissEvent handler in MakeView queues the fragment's removal; on
            // Android the dialog shows again on restart.
            dialog?.Dismiss();
        }
    }

    /// <summary>The activity's fragments; transactions run on the main thread after Commit, as on Android.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Owner;
        internal FragmentManager(Activity owner) { Owner = owner; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Owner.Fragments.LastOrDefault(f => !f.Removed && f.Tag == tag);

        internal static int TargetState(Activity a) =>
            a.IsDestroyed ? 0 : a.Resumed ? 3 : a.Started ? 2 : a.Created ? 1 : 0;

        internal static void MoveAll(Activity a)
        {
            var target = TargetState(a);
            foreach (var f in a.Fragments.ToList()) f.MoveTo(f.Removed ? 0 : target);
            a.Fragments.RemoveAll(f => f.Removed && f.State == 0);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        static readonly Dictionary<Activity, List<Action>> pending = new Dictionary<Activity, List<Action>>();
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        Activity Owner => manager.Owner;

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                fragment.Host = Owner;
                fragment.ContainerId = containerViewId;
                fragment.Tag = tag ?? fragment.Tag;
                fragment.Removed = false;
                if (!Owner.Fragments.Contains(fragment)) Owner.Fragments.Add(fragment);
            });
            return this;
        }

        internal FragmentTransaction Remove(Fragment fragment) { ops.Add(() => fragment.Removed = true); return this; }
        public FragmentTransaction Detach(Fragment fragment) { ops.Add(() => { fragment.IsDetached = true; }); return this; }
        public FragmentTransaction Attach(Fragment fragment) { ops.Add(() => { fragment.IsDetached = false; }); return this; }

        public int Commit()
        {
            if (committed) throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            var owner = Owner;
            lock (pending)
            {
                if (!pending.TryGetValue(owner, out var list)) pending[owner] = list = new List<Action>();
                list.Add(() => { foreach (var op in ops) op(); });
            }
            AndroidHost.Post(() => RunPending(owner));
            // Always 0 here; Android returns the back-stack entry id, or a negative number when
            // the transaction was not added to the back stack.
            return 0;
        }


        internal static bool RunPending(Activity owner)
        {
            List<Action> list;
            lock (pending)
            {
                if (!pending.TryGetValue(owner, out list) || list.Count == 0) return false;
                pending.Remove(owner);
            }
            foreach (var run in list) run();
            FragmentManager.MoveAll(owner);
            if (owner.Fragments.Any(f => f.HasOptionsMenu)) owner.InvalidateOptionsMenu();
            return true;
        }
    }

    // ------------------------------------------------------------------ notifications, alarms, downloads

    public enum NotificationImportance { High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, [GeneratedEnum] NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; set; }
        public string ContentText { get; set; }
        public string BigText { get; set; }
        public int SmallIcon { get; set; }
        public string ChannelId { get; set; }
        public bool AutoCancel { get; set; }
        public PendingIntent ContentIntent { get; set; }
    }

    /// <summary>Posts notifications to the host's list (AndroidHost.Notifications).</summary>
    public class NotificationManager : Java.Lang.Object
    {
        static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        public void CreateNotificationChannel(NotificationChannel channel) { lock (channels) channels[channel.Id] = channel; }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (channels) return channels.TryGetValue(channelId, out var c) ? c : null; }
        public void Notify(int id, Notification notification) => AndroidHost.Notify(id, null, notification);
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x8000000 }

    /// <summary>Intents to send later (from a notification or an alarm): activities started in order, or a broadcast.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly Context context;
        readonly Intent[] intents;
        readonly bool broadcast;

        PendingIntent(Context context, Intent[] intents, bool broadcast) { this.context = context; this.intents = intents; this.broadcast = broadcast; }

        /// <summary>
        /// requestCode and flags are ignored and each call builds a new object; Android returns a
        /// matching PendingIntent for an equal intent and request code and applies flags such as
        /// UpdateCurrent to it.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(context, new[] { intent }, false);
        internal static PendingIntent GetActivities(Context context, Intent[] intents) => new PendingIntent(context, intents, false);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(context, new[] { intent }, true);

        public IReadOnlyList<Intent> Intents => intents;

        public void Send()
        {
            if (broadcast) { context.SendBroadcast(intents[0]); return; }
            foreach (var intent in intents) Application.Context.StartActivity(intent);
        }

        public override string ToString() => "PendingIntent{" + string.Join(", ", intents.Select(i => i.ToString())) + "}";
    }

    public enum AlarmType { Rtc = 1 }

    /// <summary>Sends a PendingIntent when its time comes, while the process runs.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        readonly Dictionary<PendingIntent, System.Threading.Timer> alarms = new Dictionary<PendingIntent, System.Threading.Timer>();

        /// <summary>
        /// The type is ignored and the timer fires at the given time; Android may batch and delay
        /// alarms set this way.
        /// </summary>
        public void Set([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            var due = Math.Max(0, triggerAtMillis - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            lock (alarms)
                alarms[operation] = new System.Threading.Timer(_ =>
                {
                    lock (alarms) alarms.Remove(operation);
                    AndroidHost.Post(operation.Send);
                }, null, due, System.Threading.Timeout.Infinite);
        }

        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
                if (alarms.TryGetValue(operation, out var t)) { t.Dispose(); alarms.Remove(operation); }
        }
    }

    public class DownloadManager : Java.Lang.Object
    {
        long nextId;
        /// <summary>
        /// The file is not entered anywhere in this stub; only an id is counted out and, when
        /// asked, a notification posted, whereas Android adds the file to the system's downloads.
        /// </summary>
        public long AddCompletedDownload(string title, string description, bool isMediaScannerScannable, string mimeType, string path, long length, bool showNotification)
        {
            var id = System.Threading.Interlocked.Increment(ref nextId);
            if (showNotification) AndroidHost.Notify((int)(0x444f0000 + id), "download", new Notification { ContentTitle = title, ContentText = description });
            return id;
        }
    }

    // ------------------------------------------------------------------ services

    public abstract class Service : ContextWrapper
    {
        public Application Application => Application.Current;
        public virtual void OnCreate() { }
        public abstract IBinder OnBind(Intent intent);
    }
}

namespace Android.OS
{
    public interface IBinder { }
}

namespace Android.Content
{
    public enum TrimMemory { Moderate = 60 }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute { }
}
