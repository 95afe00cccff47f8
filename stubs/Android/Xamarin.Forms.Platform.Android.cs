// Part of the Android host stand-in: Xamarin.Forms.Platform.Android. Forms.Init gives Xamarin.Forms
// its platform services (main thread, timers, named sizes, alerts and action sheets as dialogs);
// CreateSupportFragment hosts a page in an activity; the renderers and effects the app exports
// ([assembly: ExportRenderer] / [ExportEffect]) are created for the page's elements.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer (second argument) for a Forms element type (first argument).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { ElementType = handler; RendererType = target; }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { ElementType = handler; RendererType = target; }
        internal Type ElementType { get; }
        internal Type RendererType { get; }
    }

    public static class Forms
    {
        static readonly object subscriber = new object();

        public static bool IsInitialized { get; private set; }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized) return;
            Device.PlatformServices = new HostPlatformServices();
            Device.Info = new HostDeviceInfo();
            // The idiom is always Phone in this stub, whereas Xamarin.Forms' Android Forms.Init
            // picks Tablet on a device whose smallest screen width is 600 dp or more, so code that
            // checks Device.Idiom never sees a tablet here.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HostResourcesProvider>();
            Platform.Android.Platform.RegisterExports();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Platform.Android.Platform.ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => Platform.Android.Platform.ShowActionSheet(args));
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Xamarin.Forms' platform services on the stand-in device.</summary>
    sealed class HostPlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !AndroidHost.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms on Android, which reads the night mode
        /// of the current configuration, so a dark device theme is never reported.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => AndroidHost.Post(action);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// The sizes are fixed numbers in this stub and useOldSizes is ignored, where Xamarin.Forms
        /// on Android reads Small, Medium and Large from the theme's text appearances. Only the
        /// default case looks at the element type: an Entry or Editor (or a subclass) gets 18, and
        /// anything else gets 14.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken);
                return response.IsSuccessStatusCode ? new MemoryStream(await response.Content.ReadAsByteArrayAsync()) : null;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new HostIsolatedStorage(AndroidHost.DataPath("files", ".config", ".isolated-storage"));

        public void OpenUriAction(Uri uri) =>
            global::Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())).AddFlags(ActivityFlags.NewTask));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => AndroidHost.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else { lock (timers) timers.Remove(timer); timer.Dispose(); }
            }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            foreach (var a in AndroidHost.Activities) a.Finish();
        }

        /// <summary>No text is laid out: a label-sized box, as wide as allowed up to 320.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // No native view is measured in this stub, whereas Xamarin.Forms asks the element's
            // renderer to measure its native view. The box is each constraint capped at 320 wide
            // and 40 high, and an infinite constraint takes the cap: width 500 and height infinity
            // give 320 by 40, while 200 by 30 stays 200 by 30.
            var w = double.IsInfinity(widthConstraint) ? 320 : Math.Min(widthConstraint, 320);
            var h = double.IsInfinity(heightConstraint) ? 40 : Math.Min(heightConstraint, 40);
            return new SizeRequest(new Size(w, h));
        }
    }

    /// <summary>Animation frames, every 16 ms on the main thread while an animation runs.</summary>
    sealed class HostTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => AndroidHost.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    sealed class HostDeviceInfo : DeviceInfo
    {
        static global::Android.Util.DisplayMetrics M => global::Android.Content.Res.Resources.System.DisplayMetrics;
        public override Size PixelScreenSize => new Size(M.WidthPixels, M.HeightPixels);
        public override Size ScaledScreenSize => new Size(M.WidthPixels / M.Density, M.HeightPixels / M.Density);
        public override double ScalingFactor => M.Density;
    }

    sealed class HostResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary in this stub, while Xamarin.Forms on Android fills it with the
        /// Device.Styles entries (body, title, subtitle, caption and list item styles), so a
        /// DynamicResource naming one of those styles finds nothing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    sealed class HostIsolatedStorage : IIsolatedStorageFile
    {
        readonly string root;
        public HostIsolatedStorage(string root) { this.root = root; }
        string P(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(P(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(P(path), mode, access, share));
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class FormsViewGroup : ViewGroup
    {
        public FormsViewGroup(Context context) : base(context) { }
    }

    /// <summary>The native side of a Forms element: follows the element's property changes and hosts its effects.</summary>
    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            Element = (TElement)element;
            element.PropertyChanged += (s, e) => OnElementPropertyChanged(s, e);
            // OldElement is always null here, even when the renderer is given a second element,
            // whereas Xamarin.Forms passes the element being replaced.
            OnElementChanged(new ElementChangedEventArgs<TElement>(null, Element));
            ((IElementController)element).EffectControlProvider = this;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>The native view an effect's Control is (the renderer's control, if it has one).</summary>
        internal virtual AView EffectControl => null;

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(EffectControl);
            }
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }
        internal override AView EffectControl => Control;

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }
    }

    /// <summary>The renderer the host gives an element that has effects but no exported renderer: its control is a plain view.</summary>
    sealed class DefaultRenderer : ViewRenderer<View, AView>
    {
        public DefaultRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            if (Control == null) SetNativeControl(new AView(Context));
            base.OnElementChanged(e);
        }
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView>
    {
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            self.IsDefault ? global::Android.Graphics.Color.Transparent : new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    /// <summary>Loads the Forms WebView's source in an Android WebView and reports navigation back to the element.</summary>
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public const string AssetBaseUrl = "file:///android_asset/";
        bool ignoreSourceChanges;

        public WebViewRenderer(Context context) : base(context) { }

        IWebViewController ElementController => Element;


        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                var webView = new global::Android.Webkit.WebView(Context);
                webView.SetWebViewClient(new FormsWebViewClient(this));
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                SetNativeControl(webView);
            }
            if (e.NewElement != null) Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName) Load();
        }

        void Load()
        {
            if (ignoreSourceChanges || Element?.Source == null) return;
            switch (Element.Source)
            {
                case UrlWebViewSource url:
                    LoadUrl(url.Url);
                    break;
                case HtmlWebViewSource html:
                    Control.LoadDataWithBaseURL(html.BaseUrl ?? AssetBaseUrl, html.Html, "text/html", "UTF-8", null);
                    break;
            }
        }

        void LoadUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || SendNavigatingCanceled(url)) return;
            Control.LoadUrl(url);
        }

        /// <summary>Raises the element's Navigating; true when a handler cancelled it.</summary>
        protected internal bool SendNavigatingCanceled(string url)
        {
            if (Element == null || string.IsNullOrWhiteSpace(url)) return true;
            if (url == AssetBaseUrl) return false;
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ElementController.SendNavigating(args);
            return args.Cancel;
        }

        internal void SendNavigated(string url, WebNavigationResult result)
        {
            if (Element == null || url == AssetBaseUrl) return;
            var source = new UrlWebViewSource { Url = url };
            ignoreSourceChanges = true;
            if (!(Element.Source is HtmlWebViewSource)) ((IElementController)Element).SetValueFromRenderer(WebView.SourceProperty, source);
            ignoreSourceChanges = false;
            ElementController.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
        }
    }

    /// <summary>Links and redirects go through the element's Navigating event; finished loads raise Navigated.</summary>
    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        WebViewRenderer renderer;
        WebNavigationResult result = WebNavigationResult.Success;

        public FormsWebViewClient(WebViewRenderer renderer) { this.renderer = renderer; }

        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request) =>
            renderer?.SendNavigatingCanceled(request?.Url?.ToString()) ?? false;

        public override void OnPageStarted(global::Android.Webkit.WebView view, string url, global::Android.Graphics.Bitmap favicon)
        {
            result = WebNavigationResult.Success;
            base.OnPageStarted(view, url, favicon);
        }

        public override void OnReceivedError(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request, global::Android.Webkit.WebResourceError error)
        {
            result = error.ErrorCode == global::Android.Webkit.ClientError.Timeout ? WebNavigationResult.Timeout : WebNavigationResult.Failure;
            base.OnReceivedError(view, request, error);
        }

        public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
        {
            renderer?.SendNavigated(url, result);
            base.OnPageFinished(view, url);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) renderer = null;
            base.Dispose(disposing);
        }
    }

    public static class PageExtensions
    {
        /// <summary>A support fragment showing the page; when it is added and resumed the page appears.</summary>
        public static global::Android.Support.V4.App.Fragment CreateSupportFragment(this Page view, Context context)
        {
            if (!Forms.IsInitialized) throw new InvalidOperationException("call Forms.Init() before this");
            return new FormsPageFragment(view);
        }
    }

    /// <summary>Hosts a Forms page: renders it when its view is made, sends Appearing on resume and Disappearing on pause.</summary>
    sealed class FormsPageFragment : global::Android.Support.V4.App.Fragment
    {
        internal FormsPageFragment(Page page) { Page = page; }
        internal Page Page { get; }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (Page.RealParent == null && Application.Current != null) Page.Parent = Application.Current;
            var root = new global::Android.Widget.FrameLayout(base.Activity);
            Platform.Render(Page, base.Activity, root);
            Page.DescendantAdded += (s, e) => Platform.Render(e.Element, base.Activity, root);
            var m = global::Android.Content.Res.Resources.System.DisplayMetrics;
            try { Page.Layout(new Rectangle(0, 0, m.WidthPixels / m.Density, m.HeightPixels / m.Density)); }
            catch (Exception e) { Serilog.Log.Warning(e, "Forms page layout failed"); }
            return root;
        }

        bool shown;

        /// <summary>
        /// As Forms' page renderer does, the page appears when it is first shown (attached) and
        /// disappears when it goes; the activities hosting it call its OnResume/OnPause on each
        /// resume and pause themselves.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (shown) return;
            shown = true;
            Page.SendAppearing();
        }

        public override void OnDestroy()
        {
            if (shown) Page.SendDisappearing();
            base.OnDestroy();
        }
    }

    /// <summary>Renderer lookup and creation, and the dialogs Forms asks for.</summary>
    public static class Platform
    {
        static readonly Dictionary<Type, Type> renderers = new Dictionary<Type, Type>();
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> created = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        /// <summary>Reads [assembly: ExportRenderer] and [assembly: ExportEffect] of the loaded assemblies not read yet.</summary>
        internal static void RegisterExports()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                lock (scanned) if (!scanned.Add(assembly)) continue;
                try
                {
                    foreach (var attr in assembly.GetCustomAttributes<ExportRendererAttribute>())
                        lock (renderers) renderers[attr.ElementType] = attr.RendererType;
                    var effects = assembly.GetCustomAttributes<ExportEffectAttribute>().ToArray();
                    if (effects.Length > 0)
                        Registrar.RegisterEffects(assembly.GetCustomAttributesData().FirstOrDefault(a => a.AttributeType == typeof(ResolutionGroupNameAttribute))?.ConstructorArguments[0].Value as string ?? assembly.FullName, effects);
                }
                catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException || e is CustomAttributeFormatException) { }
            }
        }

        static Type RendererTypeFor(Type elementType)
        {
            RegisterExports();
            lock (renderers)
                for (var t = elementType; t != null && t != typeof(Element); t = t.BaseType)
                    if (renderers.TryGetValue(t, out var r)) return r;
            return null;
        }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => bindable != null && created.TryGetValue(bindable, out var r) ? r : null;

        /// <summary>The renderer for the element: its exported one, the WebView renderer for a WebView, a plain one when it has effects.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = RendererTypeFor(element.GetType())
                ?? (element is WebView ? typeof(WebViewRenderer) : element is View && element.Effects.Count > 0 ? typeof(DefaultRenderer) : null);
            // An element that has no exported renderer, is not a WebView and is not a View with
            // effects gets no renderer at all, unlike Xamarin.Forms, which falls back to its
            // built-in renderer for each element type. Render then leaves such an element with no
            // native view and goes on to its children.
            if (type == null) return null;
            var ctor = type.GetConstructor(new[] { typeof(Context) });
            var renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            created.Remove(element);
            created.Add(element, renderer);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>Creates renderers for the element and its descendants that have none yet; their views go into the container.</summary>
        internal static void Render(Element element, Context context, ViewGroup container)
        {
            if (element is VisualElement ve && GetRenderer(ve) == null)
            {
                ve.IsPlatformEnabled = true;
                try
                {
                    var r = CreateRendererWithContext(ve, context);
                    if (r?.View != null && r.View.Parent == null) container.AddView(r.View);
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, "Renderer for {Element} failed", element.GetType().Name);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Render(child, context, container);
        }

        static global::Android.App.Activity TopActivity => AndroidHost.TopActivity;

        internal static void ShowAlert(AlertArguments args)
        {
            var activity = TopActivity;
            if (activity == null) { args.SetResult(false); return; }
            var builder = new global::Android.App.AlertDialog.Builder(activity);
            builder.SetTitle(args.Title);
            builder.SetMessage(args.Message);
            if (args.Accept != null) builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false));
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(false);
            dialog.Show();
        }

        internal static void ShowActionSheet(ActionSheetArguments args)
        {
            var activity = TopActivity;
            if (activity == null) { args.SetResult(null); return; }
            var builder = new global::Android.App.AlertDialog.Builder(activity);
            builder.SetTitle(args.Title);
            var items = args.Buttons?.ToArray() ?? new string[0];
            builder.SetItems(items, (s, e) => args.SetResult(items[e.Which]));
            if (args.Cancel != null) builder.SetPositiveButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            if (args.Destruction != null) builder.SetNegativeButton(args.Destruction, (s, e) => args.SetResult(args.Destruction));
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(null);
            dialog.Show();
        }
    }
}

namespace Android.App
{
    public static class ActivityFormsExtensions
    {
        /// <summary>The Forms pages an activity shows through CreateSupportFragment (stand-in helper for tests).</summary>
        public static IEnumerable<Xamarin.Forms.Page> FormsPages(this Activity activity) =>
            activity.Fragments.OfType<FormsPageFragment>().Where(f => f.IsAdded).Select(f => f.Page).ToList();
    }
}
