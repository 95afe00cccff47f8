// Part of the Android host stand-in: the "device" itself. It runs the main (UI) thread, keeps the
// activity stack, the shown dialogs, toasts, notifications and intents that leave the app, and
// gives a launcher or a test the ways a person uses a phone (start the app, back, up, menu items).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Host
{
    /// <summary>Something the device showed or did, in the order it happened.</summary>
    public sealed class HostEvent
    {
        public HostEvent(string kind, string text, object subject) { Kind = kind; Text = text; Subject = subject; Time = DateTime.Now; }
        /// <summary>activity-resumed, activity-finished, dialog-shown, dialog-dismissed, toast, notification, external-intent, crash.</summary>
        public string Kind { get; }
        public string Text { get; }
        public object Subject { get; }
        public DateTime Time { get; }
        public override string ToString() => Kind + ": " + Text;
    }

    /// <summary>A notification posted through NotificationManager(Compat).</summary>
    public sealed class PostedNotification
    {
        internal PostedNotification(int id, string tag, Notification notification) { Id = id; Tag = tag; Notification = notification; }
        public int Id { get; }
        public string Tag { get; }
        public Notification Notification { get; }
        public string Title => Notification.ContentTitle;
        public string Text => Notification.ContentText;
        /// <summary>Taps the notification: sends its content intent.</summary>
        public void Tap()
        {
            if (Notification.AutoCancel) AndroidHost.CancelNotification(Id, Tag);
            Notification.ContentIntent?.Send();
        }
    }

    public static class AndroidHost
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly object gate = new object();
        static Thread mainThread;
        static int pending;
        static int ran;
        static int httpInFlight;
        /// <summary>Web view page loads in progress (WebView.LoadUrl).</summary>
        internal static int PageLoads;
        static string dataDir;

        internal static readonly List<Activity> Stack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<Widget.Toast> toasts = new List<Widget.Toast>();
        static readonly List<PostedNotification> notifications = new List<PostedNotification>();
        static readonly List<Intent> externalIntents = new List<Intent>();
        static readonly Dictionary<Intent, Action<Result, Intent>> awaitingResult = new Dictionary<Intent, Action<Result, Intent>>();
        static readonly List<Exception> crashes = new List<Exception>();
        static readonly List<HostEvent> events = new List<HostEvent>();

        /// <summary>Raised (on the thread that caused it) for everything recorded in Events.</summary>
        public static event Action<HostEvent> EventRaised;

        // ---------------------------------------------------------------- configuration

        /// <summary>The app's AndroidManifest.xml (package, version, label, meta-data). Set before the app starts.</summary>
        public static string ManifestPath
        {
            get => Manifest.Path;
            set => Manifest.Load(value);
        }

        /// <summary>Where shared preferences, files, cache and "external storage" live: MIVELIA_DATA_DIR, else a temp folder.</summary>
        public static string DataDir
        {
            get
            {
                if (dataDir == null)
                {
                    var dir = System.Environment.GetEnvironmentVariable("MIVELIA_DATA_DIR");
                    if (string.IsNullOrEmpty(dir)) dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-host-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                    DataDir = dir;
                }
                return dataDir;
            }
            set
            {
                dataDir = System.IO.Path.GetFullPath(value);
                // The app's personal folder (Environment.SpecialFolder.MyDocuments) is in the data folder too.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dataDir, "Documents"));
                System.Environment.SetEnvironmentVariable("HOME", dataDir);
            }
        }

        internal static string DataPath(params string[] parts)
        {
            var path = System.IO.Path.Combine(new[] { DataDir }.Concat(parts).ToArray());
            System.IO.Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The picture the stand-in camera sees (a barcode scan decodes it); null: the camera sees nothing.</summary>
        public static string CameraImage { get; set; }

        /// <summary>Switches the device's network (null: offline) and broadcasts CONNECTIVITY_CHANGE.</summary>
        public static void SetNetwork(Net.ConnectivityType? type)
        {
            Net.ConnectivityManager.Current = type;
            Application.Context.SendBroadcast(new Intent(Net.ConnectivityManager.ConnectivityAction));
        }

        /// <summary>Registers an app's generated Resource class and the Resources folder (layout/, menu/, values/) its ids name.</summary>
        public static void RegisterResources(Type resourceClass, string resourcesFolder) => ResourceRegistry.Register(resourceClass, resourcesFolder);

        // ---------------------------------------------------------------- the main thread

        public static bool IsMainThread => Thread.CurrentThread == mainThread;

        static void EnsureStarted()
        {
            if (mainThread != null) return;
            lock (gate)
            {
                if (mainThread != null) return;
                System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
                mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
                mainThread.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { ReportUnhandled(e); }
                finally { Interlocked.Increment(ref ran); Interlocked.Decrement(ref pending); }
            }
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => AndroidHost.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Queues work for the main thread (Handler.post).</summary>
        public static void Post(Action action)
        {
            EnsureStarted();
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>Runs on the main thread and waits for the result (inline when already on it).</summary>
        public static T Run<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            var done = new System.Threading.Tasks.TaskCompletionSource<T>(System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return true; });

        /// <summary>Waits until the main thread has nothing queued (background work such as HTTP may still run).</summary>
        public static bool WaitForIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                if (Volatile.Read(ref pending) == 0) { Thread.Sleep(20); if (Volatile.Read(ref pending) == 0) return true; }
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>
        /// Waits until the app has settled: nothing queued or run on the main thread and no HTTP
        /// request of the process or web view page load open, for 0.6 s (a screen's start-up work,
        /// its HTTP calls, the app's own short delays and what they start have ended). False when
        /// the time is up first.
        /// </summary>
        public static bool Settle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            var quietSince = DateTime.UtcNow;
            var lastRan = Volatile.Read(ref ran);
            while (DateTime.UtcNow < end)
            {
                var now = Volatile.Read(ref ran);
                if (Volatile.Read(ref pending) > 0 || Volatile.Read(ref httpInFlight) > 0 || Volatile.Read(ref PageLoads) > 0 || now != lastRan)
                {
                    quietSince = DateTime.UtcNow;
                    lastRan = now;
                }
                else if (DateTime.UtcNow - quietSince >= TimeSpan.FromMilliseconds(600))
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Counts the process's open HTTP requests, from the events HttpClient's handler writes.</summary>
        sealed class HttpWatch : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref httpInFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref httpInFlight);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        /// <summary>Polls a condition on the main thread until it holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            do
            {
                if (Run(condition)) return true;
                Thread.Sleep(25);
            } while (DateTime.UtcNow < end);
            return false;
        }

        internal static void ReportUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            AndroidEnvironment.Raise(args);
            lock (gate) crashes.Add(e);
            Record("crash", (args.Handled ? "(handled) " : "") + e, e);
        }

        // ---------------------------------------------------------------- what a test or launcher reads

        public static IReadOnlyList<Activity> Activities { get { lock (gate) return Stack.ToList(); } }
        public static Activity TopActivity { get { lock (gate) return Stack.LastOrDefault(); } }
        public static IReadOnlyList<Dialog> Dialogs { get { lock (gate) return dialogs.ToList(); } }
        public static AlertDialog TopDialog { get { lock (gate) return dialogs.OfType<AlertDialog>().LastOrDefault(); } }
        public static IReadOnlyList<Widget.Toast> Toasts { get { lock (gate) return toasts.ToList(); } }
        public static IReadOnlyList<PostedNotification> Notifications { get { lock (gate) return notifications.ToList(); } }
        /// <summary>Intents no activity of the app handles: browser, dialer, e-mail, share, store, pickers.</summary>
        public static IReadOnlyList<Intent> ExternalIntents { get { lock (gate) return externalIntents.ToList(); } }
        public static IReadOnlyList<Exception> UnhandledExceptions { get { lock (gate) return crashes.ToList(); } }
        public static IReadOnlyList<HostEvent> Events { get { lock (gate) return events.ToList(); } }
        public static Application Application => Application.Current;

        internal static void Record(string kind, string text, object subject)
        {
            var e = new HostEvent(kind, text, subject);
            lock (gate) events.Add(e);
            EventRaised?.Invoke(e);
        }

        internal static void DialogShown(Dialog d)
        {
            lock (gate) { dialogs.Remove(d); dialogs.Add(d); }
            Record("dialog-shown", d.ToString(), d);
        }

        internal static void DialogDismissed(Dialog d)
        {
            bool removed;
            lock (gate) removed = dialogs.Remove(d);
            if (removed) Record("dialog-dismissed", d.ToString(), d);
        }

        internal static void ToastShown(Widget.Toast t)
        {
            lock (gate) toasts.Add(t);
            Record("toast", t.Text, t);
        }

        internal static void Notify(int id, string tag, Notification n)
        {
            var posted = new PostedNotification(id, tag, n);
            lock (gate) { notifications.RemoveAll(p => p.Id == id && p.Tag == tag); notifications.Add(posted); }
            Record("notification", n.ContentTitle + ": " + n.ContentText, posted);
        }

        internal static void CancelNotification(int id, string tag)
        {
            lock (gate) notifications.RemoveAll(p => p.Id == id && p.Tag == tag);
        }

        internal static void CancelAllNotifications()
        {
            lock (gate) notifications.Clear();
        }

        /// <summary>Forgets recorded dialogs, toasts, notifications, external intents, crashes and events (not the activities).</summary>
        public static void ClearRecords()
        {
            lock (gate) { toasts.Clear(); notifications.Clear(); externalIntents.Clear(); crashes.Clear(); events.Clear(); }
        }

        // ---------------------------------------------------------------- starting the app

        /// <summary>
        /// Starts the app as the OS would: creates the [Application] class of the assembly with its
        /// (IntPtr, JniHandleOwnership) constructor, runs OnCreate, then starts the MainLauncher
        /// activity, with a deep link (ACTION_VIEW with that data) when one is given.
        /// </summary>
        public static Activity Launch(Assembly appAssembly, string deepLink = null)
        {
            Run(() =>
            {
                if (Application.Current == null)
                {
                    var appType = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
                    StartApplication(appType);
                }
                var launcher = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] in " + appAssembly.GetName().Name);
                var intent = new Intent(Application.Current, launcher);
                if (deepLink != null)
                {
                    intent.SetAction(Intent.ActionView);
                    intent.SetData(Net.Uri.Parse(deepLink));
                }
                else
                {
                    intent.SetAction(Intent.ActionMain);
                    intent.AddCategory(Intent.CategoryLauncher);
                }
                intent.AddFlags(ActivityFlags.NewTask);
                Application.Current.StartActivity(intent);
            });
            WaitForIdle(TimeSpan.FromSeconds(5));
            return TopActivity;
        }

        /// <summary>Creates the Application object (constructor (IntPtr, JniHandleOwnership), else parameterless) and runs OnCreate.</summary>
        public static Application StartApplication(Type applicationType)
        {
            return Run(() =>
            {
                var ctor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
                var args = new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer };
                if (ctor == null) { ctor = applicationType.GetConstructor(Type.EmptyTypes); args = new object[0]; }
                // As on a device, Application.Context is the app already while its constructor runs.
                var app = (Application)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(applicationType);
                Application.Current = app;
                try { ctor.Invoke(app, args); }
                catch (TargetInvocationException e) { Application.Current = null; System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                app.OnCreate();
                return app;
            });
        }

        /// <summary>Closes the app: destroys every activity (top first), dismisses dialogs, runs OnTerminate; a later Launch starts it anew.</summary>
        public static void Shutdown()
        {
            Run(() =>
            {
                foreach (var a in Activities.Reverse()) { a.IsFinishing = true; Destroy(a, false); }
                foreach (var d in Dialogs) d.Dismiss();
                Application.Current?.OnTerminate();
                Application.Current = null;
            });
        }

        // ---------------------------------------------------------------- what a person does

        /// <summary>The Back key: cancels a cancelable dialog, else the top activity's OnBackPressed.</summary>
        public static void PressBack()
        {
            Run(() =>
            {
                // A dialog of another activity is under the top one: Back goes to the top activity.
                var dialog = Dialogs.LastOrDefault(d => d.OwnerActivity == null || d.OwnerActivity == TopActivity);
                if (dialog != null)
                {
                    if (dialog.Cancelable) dialog.Cancel();
                    return;
                }
                TopActivity?.OnBackPressed();
            });
        }

        /// <summary>The action bar's Up/Home button (android.R.id.home).</summary>
        public static bool PressUp() => PressMenuItem(Android.Resource.Id.Home);

        /// <summary>Selects an options-menu item of the top activity (or the Home button) as a tap would.</summary>
        public static bool PressMenuItem(int itemId)
        {
            return Run(() =>
            {
                var activity = TopActivity;
                if (activity == null) return false;
                var item = (Views.MenuItem)activity.OptionsMenu?.FindItem(itemId) ?? (itemId == Android.Resource.Id.Home ? new Views.MenuItem(itemId, null) : null);
                return item != null && item.IsVisible && item.IsEnabled && activity.PerformOptionsItemSelected(item);
            });
        }

        /// <summary>The other app an external intent went to (camera, file picker, ...) returns: the caller's OnActivityResult runs.</summary>
        public static void FinishExternal(Intent intent, Result resultCode, Intent data = null)
        {
            Action<Result, Intent> answer;
            lock (gate)
            {
                if (!awaitingResult.TryGetValue(intent, out answer)) return;
                awaitingResult.Remove(intent);
            }
            Post(() => answer(resultCode, data));
        }

        /// <summary>The external intents (pickers, camera) started for a result and not answered yet.</summary>
        public static IReadOnlyList<Intent> AwaitingExternal { get { lock (gate) return awaitingResult.Keys.ToList(); } }

        /// <summary>Starts an intent no app activity handles (a device picker) whose result, when FinishExternal gives it, goes to answer.</summary>
        public static void StartExternal(Intent intent, Action<Result, Intent> answer)
        {
            lock (gate)
            {
                externalIntents.Add(intent);
                awaitingResult[intent] = answer;
            }
            Record("external-intent", intent.ToString(), intent);
        }

        /// <summary>Delivers a push message to the app's FirebaseMessagingService.</summary>
        public static void DeliverPush(Firebase.Messaging.RemoteMessage message)
        {
            Run(() =>
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes)
                    .FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Firebase.Messaging.FirebaseMessagingService));
                if (type == null) return;
                var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
                service.OnCreate();
                service.OnMessageReceived(message);
            });
        }

        internal static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // ---------------------------------------------------------------- activities

        internal static Type ResolveActivityType(Intent intent)
        {
            if (intent?.Component == null) return null;
            if (intent.ComponentType != null) return intent.ComponentType;
            var name = intent.Component.ClassName;
            var type = Type.GetType(name);
            if (type != null) return type;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                type = a.GetType(name) ?? SafeTypes(a).FirstOrDefault(t => t.FullName.Equals(name, StringComparison.OrdinalIgnoreCase)
                    || t.GetCustomAttribute<ActivityAttribute>()?.Name == name);
                if (type != null) return type;
            }
            return null;
        }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            var type = ResolveActivityType(intent);
            if (type == null)
            {
                if (intent.Component != null) throw new ActivityNotFoundException("Unable to find explicit activity class " + intent.Component.ClassName);
                lock (gate)
                {
                    externalIntents.Add(intent);
                    if (requestCode >= 0 && from is Activity a) awaitingResult[intent] = (result, data) => { if (!a.IsDestroyed) a.PerformActivityResult(requestCode, result, data); };
                }
                Record("external-intent", intent.ToString(), intent);
                return;
            }
            var caller = from as Activity;
            Post(() => LaunchActivity(caller, type, intent, requestCode));
        }

        static void LaunchActivity(Activity caller, Type type, Intent intent, int requestCode)
        {
            var flags = intent.Flags;
            var top = TopActivity;
            Activity existing;
            lock (gate) existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);

            if (existing != null && (flags & ActivityFlags.ReorderToFront) != 0)
            {
                if (existing == top) { existing.PerformNewIntent(intent); return; }
                top?.PerformPause();
                lock (gate) { Stack.Remove(existing); Stack.Add(existing); }
                existing.PerformNewIntent(intent);
                existing.PerformStart();
                existing.PerformResume();
                top?.PerformStop();
                return;
            }

            if (existing != null && (flags & ActivityFlags.ClearTop) != 0)
            {
                List<Activity> above;
                lock (gate) above = Stack.SkipWhile(a => a != existing).Skip(1).ToList();
                foreach (var a in above) { a.IsFinishing = true; Destroy(a, false); }
                if ((flags & ActivityFlags.SingleTop) != 0)
                {
                    existing.PerformNewIntent(intent);
                    existing.PerformStart();
                    existing.PerformResume();
                    return;
                }
                existing.IsFinishing = true;
                Destroy(existing, false);
                top = TopActivity;
            }
            else if ((flags & ActivityFlags.NewTask) != 0 && (flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in Activities.Reverse()) { a.IsFinishing = true; Destroy(a, false); }
                top = null;
            }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Attach(intent, caller, requestCode);
            top?.PerformPause();
            lock (gate) Stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                Destroy(activity, false);
                if (top != null && TopActivity == top) top.PerformResume();
                return;
            }
            activity.PerformStart();
            activity.PerformPostCreate(null);
            activity.PerformResume();
            if (top != null && !top.IsFinishing)
            {
                top.PerformStop();
                if (top.NoHistory || (top.Intent != null && (top.Intent.Flags & ActivityFlags.NoHistory) != 0)) top.Finish();
            }
        }

        /// <summary>Removes a finishing activity; the one below comes back (with the result, if it asked for one).</summary>
        internal static void Destroy(Activity activity, bool resumeBelow = true)
        {
            if (activity.IsDestroyed) return;
            bool wasTop;
            lock (gate) wasTop = Stack.LastOrDefault() == activity;
            activity.PerformPause();
            lock (gate) Stack.Remove(activity);
            var below = TopActivity;
            if (resumeBelow && wasTop && below != null)
            {
                if (activity.RequestCode >= 0 && activity.Caller == below)
                    below.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                below.PerformStart();
                below.PerformResume();
            }
            activity.PerformStop();
            foreach (var d in Dialogs.Where(d => d.OwnerActivity == activity)) DialogDismissed(d);
            activity.PerformDestroy();
            Record("activity-finished", activity.GetType().Name, activity);
        }

        // ---------------------------------------------------------------- describing a screen

        /// <summary>A text outline of an activity (its menu items, views and Forms pages), a dialog, a view or a Forms element.</summary>
        public static string Describe(object subject)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var node in ScreenNode.Walk(subject)) sb.AppendLine(new string(' ', node.Depth * 2) + node.Line);
            return sb.ToString();
        }
    }
}
