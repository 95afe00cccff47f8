// Part of the Android host stand-in: Android.Webkit. The WebView loads pages over HTTP as a browser
// would: it follows redirects itself, asking its WebViewClient (ShouldOverrideUrlLoading) about
// each one, keeps cookies in CookieManager, and reports page start/finish, HTTP, SSL and network
// errors to the client on the main thread. The app's pdf.js viewer (an asset the repo lacks) shows
// the text of the PDF it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Net.Http;
using Android.Runtime;
using Android.Util;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        IDictionary<string, string> RequestHeaders { get; }
    }

    /// <summary>A main-frame GET; IsRedirect tells a server redirect from a link the user followed.</summary>
    sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, bool isRedirect, IDictionary<string, string> headers)
        {
            Url = Android.Net.Uri.Parse(url); IsRedirect = isRedirect;
            RequestHeaders = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
        }
        public Android.Net.Uri Url { get; }
        public bool IsRedirect { get; }
        public IDictionary<string, string> RequestHeaders { get; }
    }

    public enum ClientError { Connect = -6, Timeout = -8, UnsupportedScheme = -10, FailedSslHandshake = -11 }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(ClientError code, string description) { ErrorCode = code; Description = description; }
        public ClientError ErrorCode { get; }
        public string Description { get; }
        public Java.Lang.ICharSequence DescriptionFormatted => new Java.Lang.String(Description);
        public override string ToString() => ErrorCode + ": " + Description;
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        internal WebResourceResponse(int statusCode, string reasonPhrase) { StatusCode = statusCode; ReasonPhrase = reasonPhrase; }
        public int StatusCode { get; }
        /// <summary>
        /// ReasonPhrase is private here, so only ToString shows it; Android's WebResourceResponse
        /// exposes it as a public property.
        /// </summary>
        string ReasonPhrase { get; }
        public override string ToString() => StatusCode + " " + ReasonPhrase;
    }

    /// <summary>Tells the waiting load whether to go on past an SSL error.</summary>
    public class SslErrorHandler : Java.Lang.Object
    {
        readonly TaskCompletionSource<bool> decision = new TaskCompletionSource<bool>();
        internal Task<bool> Decision => decision.Task;
        public void Proceed() => decision.TrySetResult(true);
        public void Cancel() => decision.TrySetResult(false);
    }

    /// <summary>What the app sets (stand-in: readable by a test); pages are not scripted.</summary>
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnLoadResource(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error) => handler.Cancel();
    }

    public static class GeolocationPermissions
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
    }

    /// <summary>A browser view: LoadUrl fetches the page over HTTP (see the file comment); Navigate is a person following a link.</summary>
    public class WebView : Views.ViewGroup
    {
        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        int loadId;

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr, bool privateBrowsing) : base(context, attrs, defStyleAttr) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        WebViewClient WebViewClient { get; set; } = new WebViewClient();
        /// <summary>The page shown, after redirects (stand-in: readable by a test).</summary>
        public string Url { get; private set; }
        public string Title { get; private set; }
        /// <summary>The HTML of the page shown (stand-in: readable by a test).</summary>
        public string Html { get; private set; }
        /// <summary>The HTTP status of the page shown (0 for data, files and failed loads).</summary>
        public int StatusCode { get; private set; }
        /// <summary>The objects given to AddJavascriptInterface (stand-in: a test calls them as the page's script would).</summary>
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

        public virtual void SetWebViewClient(WebViewClient client) => WebViewClient = client ?? new WebViewClient();
        /// <summary>
        /// The chrome client is dropped here, so OnGeolocationPermissionsShowPrompt is never
        /// called; Android calls into the client that was set.
        /// </summary>
        public virtual void SetWebChromeClient(WebChromeClient client) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => interfaces[interfaceName] = obj;
        /// <summary>
        /// Does nothing here; Send builds a new HttpClient for every request, so nothing is kept
        /// between loads that could be cleared.
        /// </summary>
        public void ClearCache(bool includeDiskFiles) { }

        public void LoadUrl(string url) => LoadUrl(url, null);

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            // A javascript: URL runs in the page shown, which stays (pages are not scripted).
            if (url?.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) == true) return;
            var id = Interlocked.Increment(ref loadId);
            Interlocked.Increment(ref AndroidHost.PageLoads);
            Task.Run(() => Load(id, url, additionalHttpHeaders)).ContinueWith(_ => Interlocked.Decrement(ref AndroidHost.PageLoads));
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            var id = Interlocked.Increment(ref loadId);
            var url = string.IsNullOrEmpty(historyUrl) ? baseUrl ?? "about:blank" : historyUrl;
            AndroidHost.Post(() =>
            {
                if (id != loadId) return;
                WebViewClient.OnPageStarted(this, url, null);
                Show(url, data, 0);
                WebViewClient.OnPageFinished(this, url);
            });
        }

        /// <summary>A person taps a link on the page (stand-in: what a test calls): the client may take it (ShouldOverrideUrlLoading), else it loads.</summary>
        public void Navigate(string url)
        {
            var absolute = Url != null && System.Uri.TryCreate(new System.Uri(Url, UriKind.Absolute), url, out var u) ? u.ToString() : url;
            if (Ask(absolute, false)) return;
            LoadUrl(absolute);
        }

        bool Ask(string url, bool redirect) =>
            AndroidHost.Run(() => WebViewClient.ShouldOverrideUrlLoading(this, new WebResourceRequest(url, redirect, null)));

        void Show(string url, string html, int status)
        {
            Url = url;
            Html = html;
            StatusCode = status;
            Title = Regex.Match(html ?? string.Empty, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value.Trim();
        }

        /// <summary>pdf.js's viewer.html?file=PDF: the PDF's text, a paragraph a line of text (empty for another file).</summary>
        static string PdfViewer(string url)
        {
            var file = Regex.Match(url, @"/pdfjs/web/viewer\.html\?file=(.+)$");
            var path = Regex.Replace(WebUtility.UrlDecode(file.Groups[1].Value), "^file:/+", "/");
            if (!file.Success || !File.Exists(path)) return string.Empty;
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(path))
                return string.Concat(pdf.GetPages().SelectMany(p => p.GetWords().GroupBy(w => Math.Round(w.BoundingBox.Bottom)).OrderByDescending(g => g.Key)
                    .Select(g => "<p>" + WebUtility.HtmlEncode(string.Join(" ", g.OrderBy(w => w.BoundingBox.Left).Select(w => w.Text))) + "</p>")));
        }

        async Task Load(int id, string url, IDictionary<string, string> headers)
        {
            var current = url;
            bool Stale() => id != Volatile.Read(ref loadId);
            {
                AndroidHost.Run(() => { if (!Stale()) WebViewClient.OnPageStarted(this, current, null); });
                for (var hops = 0; hops < 20 && !Stale(); hops++)
                {
                    var request = new WebResourceRequest(current, hops > 0, headers);
                    var scheme = request.Url.Scheme?.ToLowerInvariant();
                    if (scheme == "about" || scheme == "file" || scheme == "data")
                    {
                        // A data: URL shows an empty page here, whereas Android renders the
                        // content the URL carries.
                        var body = scheme == "file" && File.Exists(request.Url.Path) ? File.ReadAllText(request.Url.Path) : scheme == "file" ? PdfViewer(current) : string.Empty;
                        AndroidHost.Run(() => { if (Stale()) return; Show(current, body, 0); WebViewClient.OnPageFinished(this, current); });
                        return;
                    }
                    if (scheme != "http" && scheme != "https")
                    {
                        AndroidHost.Run(() =>
                        {
                            if (Stale()) return;
                            WebViewClient.OnReceivedError(this, request, new WebResourceError(ClientError.UnsupportedScheme, "net::ERR_UNKNOWN_URL_SCHEME"));
                            Show(current, string.Empty, 0);
                            WebViewClient.OnPageFinished(this, current);
                        });
                        return;
                    }

                    HttpResponseMessage response;
                    try
                    {
                        response = await Send(request, Stale);
                    }
                    catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
                    {
                        // Every other request failure, a host name that does not resolve among
                        // them, is reported as Connect here; Android reports a failed lookup with
                        // its own code (-2), which this enum lacks.
                        var code = e is TaskCanceledException ? ClientError.Timeout : e.InnerException is AuthenticationException || e.InnerException?.InnerException is AuthenticationException ? ClientError.FailedSslHandshake : ClientError.Connect;
                        AndroidHost.Run(() =>
                        {
                            if (Stale()) return;
                            WebViewClient.OnReceivedError(this, request, new WebResourceError(code, "net::ERR_" + code.ToString().ToUpperInvariant() + " " + e.Message));
                            Show(current, string.Empty, 0);
                            WebViewClient.OnPageFinished(this, current);
                        });
                        return;
                    }
                    if (response == null) return;

                    var status = (int)response.StatusCode;
                    if (status >= 300 && status < 400 && response.Headers.Location != null)
                    {
                        var location = response.Headers.Location;
                        var next = location.IsAbsoluteUri ? location.OriginalString : new System.Uri(new System.Uri(current), location).ToString();
                        if (Stale()) return;
                        if (Ask(next, true)) return;
                        current = next;
                        headers = null;
                        continue;
                    }

                    var html = await response.Content.ReadAsStringAsync();
                    AndroidHost.Run(() =>
                    {
                        if (Stale()) return;
                        if (status >= 400)
                            WebViewClient.OnReceivedHttpError(this, request, new WebResourceResponse(status, response.ReasonPhrase));
                        Show(current, html, status);
                        WebViewClient.OnPageFinished(this, current);
                    });
                    return;
                }
            }
        }

        /// <summary>One GET, with the page's cookies; an SSL problem is put to the client's OnReceivedSslError.</summary>
        async Task<HttpResponseMessage> Send(IWebResourceRequest request, Func<bool> stale)
        {
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                CookieContainer = CookieManager.Instance.Container,
                UseCookies = CookieManager.Instance.AcceptCookie,
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    if (errors == SslPolicyErrors.None) return true;
                    var sslHandler = new SslErrorHandler();
                    var type = (errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0 ? SslErrorType.Idmismatch : SslErrorType.Untrusted;
                    var certificate = cert == null ? null : new SslCertificate(cert.Subject, cert.Issuer, cert.NotBefore, cert.NotAfter);
                    AndroidHost.Run(() => { if (stale()) sslHandler.Cancel(); else WebViewClient.OnReceivedSslError(this, sslHandler, new SslError(type, certificate)); });
                    return sslHandler.Decision.Wait(TimeSpan.FromMinutes(10)) && sslHandler.Decision.Result;
                },
            };
            using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(100) })
            {
                var message = new HttpRequestMessage(HttpMethod.Get, request.Url.ToString());
                message.Headers.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (Linux; Android 10; Android host stand-in) AppleWebKit/537.36 (KHTML, like Gecko) Mobile Safari/537.36");
                foreach (var h in request.RequestHeaders) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var response = await client.SendAsync(message);
                await response.Content.LoadIntoBufferAsync();
                return stale() ? null : response;
            }
        }

        internal override string DescribeText() => Url;
    }

    /// <summary>The WebViews' shared cookie jar.</summary>
    public class CookieManager : Java.Lang.Object
    {
        internal CookieContainer Container = new CookieContainer();
        public static CookieManager Instance { get; } = new CookieManager();
        internal bool AcceptCookie = true;

        public void SetAcceptCookie(bool accept) => AcceptCookie = accept;
        /// <summary>
        /// Ignores the view and always gives true; Android gives that view's own setting, which is
        /// false by default for apps targeting Lollipop or later.
        /// </summary>
        public bool AcceptThirdPartyCookies(WebView webview) => true;
        public void RemoveAllCookie() => Container = new CookieContainer();
        /// <summary>
        /// The callback always gets true here, even when the jar was empty; Android passes whether
        /// any cookie was removed.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback) { RemoveAllCookie(); callback?.OnReceiveValue(Java.Lang.Object.Wrap(true)); }
        /// <summary>
        /// Clears every cookie here, persistent ones too; Android removes only session cookies.
        /// </summary>
        public void RemoveSessionCookie() => RemoveAllCookie();
    }

    public class CookieSyncManager : Java.Lang.Object
    {
        public static CookieSyncManager Instance { get; } = new CookieSyncManager();
        public static CookieSyncManager CreateInstance(Context context) => Instance;
        public void Sync() { }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// Only these extensions are known; any other gives null from GetMimeTypeFromExtension
        /// here, even where Android's much larger table has a type for it.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["pdf"] = "application/pdf", ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ["rtf"] = "application/rtf",
            ["txt"] = "text/plain", ["htm"] = "text/html", ["html"] = "text/html", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png",
            ["gif"] = "image/gif", ["bmp"] = "image/bmp", ["mp4"] = "video/mp4", ["mp3"] = "audio/mpeg", ["zip"] = "application/zip", ["csv"] = "text/csv",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        public string GetMimeTypeFromExtension(string extension) => extension != null && types.TryGetValue(extension, out var t) ? t : null;
        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return string.Empty;
            var path = url.Split('#', '?')[0];
            // Any name is taken here; Android gives an empty string when the file name holds a
            // character outside letters, digits and _ . - ( ) %, such as a space.
            var name = path.Substring(path.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return dot >= 0 ? name.Substring(dot + 1) : string.Empty;
        }
    }
}
