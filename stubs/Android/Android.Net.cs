// Part of the Android host stand-in: Android.Net (Uri, connectivity, mailto) and Android.Net.Http
// (the SSL error types a WebViewClient receives).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;

namespace Android.Net
{
    /// <summary>An RFC 3986 reference split the way android.net.Uri splits it.</summary>
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        static readonly Regex Parts = new Regex(@"^(([^:/?#]+):)?(//([^/?#]*))?([^?#]*)(\?([^#]*))?(#(.*))?$");
        readonly string text;

        Uri(string text)
        {
            this.text = text ?? string.Empty;
            var m = Parts.Match(this.text);
            Scheme = m.Groups[2].Success ? m.Groups[2].Value : null;
            EncodedAuthority = m.Groups[3].Success ? m.Groups[4].Value : null;
            EncodedPath = m.Groups[5].Value;
            EncodedQuery = m.Groups[6].Success ? m.Groups[7].Value : null;
            EncodedFragment = m.Groups[8].Success ? m.Groups[9].Value : null;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString)));

        internal static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);

        public string Scheme { get; }
        string EncodedAuthority { get; }
        string EncodedPath { get; }
        string EncodedQuery { get; }
        string EncodedFragment { get; }
        public string Authority => Decode(EncodedAuthority);
        public string Path => EncodedAuthority == null && Scheme != null && !EncodedPath.StartsWith("/", StringComparison.Ordinal) ? null : Decode(EncodedPath);
        public string Query => Decode(EncodedQuery);

        public string Host
        {
            get
            {
                if (EncodedAuthority == null) return null;
                var host = EncodedAuthority.Substring(EncodedAuthority.LastIndexOf('@') + 1);
                var colon = host.LastIndexOf(':');
                if (colon >= 0 && !host.EndsWith("]", StringComparison.Ordinal)) host = host.Substring(0, colon);
                return Decode(host);
            }
        }

        public IList<string> PathSegments => (EncodedPath ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Decode).ToList();
        public string LastPathSegment => PathSegments.LastOrDefault();

        IEnumerable<(string key, string value)> QueryPairs =>
            (EncodedQuery ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => { var i = p.IndexOf('='); return i < 0 ? (Decode(p), string.Empty) : (Decode(p.Substring(0, i)), Decode(p.Substring(i + 1))); });

        /// <summary>
        /// Values are decoded without turning '+' into a space, while Android's getQueryParameter
        /// converts '+' to a space.
        /// </summary>
        public string GetQueryParameter(string key) => QueryPairs.Where(p => p.key == key).Select(p => p.value).FirstOrDefault();

        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type) { Type = type; }
        public ConnectivityType Type { get; }
        /// <summary>
        /// Always true here, while Android's NetworkInfo can report a network that is connecting or
        /// disconnected.
        /// </summary>
        public bool IsConnected => true;
    }

    /// <summary>The stand-in's network (AndroidHost.SetNetwork switches it and broadcasts the change).</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
        internal static ConnectivityType? Current = ConnectivityType.Wifi;
        public NetworkInfo ActiveNetworkInfo => Current == null ? null : new NetworkInfo(Current.Value);
    }

    public class MailTo : Java.Lang.Object
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        MailTo() { }

        public static MailTo Parse(string url)
        {
            if (url == null || !url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)) throw new ParseException("Not a mailto scheme");
            var body = url.Substring("mailto:".Length);
            var q = body.IndexOf('?');
            var m = new MailTo();
            var to = Uri.Decode(q < 0 ? body : body.Substring(0, q));
            if (q >= 0)
                foreach (var pair in body.Substring(q + 1).Split('&'))
                {
                    var i = pair.IndexOf('=');
                    if (i > 0) m.headers[Uri.Decode(pair.Substring(0, i))] = Uri.Decode(pair.Substring(i + 1));
                }
            if (m.headers.TryGetValue("to", out var more) && more.Length > 0) to = to.Length > 0 ? to + ", " + more : more;
            m.headers["to"] = to;
            return m;
        }

        string Header(string name) => headers.TryGetValue(name, out var v) ? v : null;
        public string To => Header("to");
        public string Cc => Header("cc");
        public string Subject => Header("subject");
        public string Body => Header("body");
    }

    /// <summary>
    /// This derives from Throwable here, while Android's ParseException is a RuntimeException, so a
    /// catch of RuntimeException does not catch it.
    /// </summary>
    public class ParseException : Java.Lang.Throwable
    {
        public ParseException(string message) : base(message) { }
    }
}

namespace Android.Net.Http
{
    /// <summary>
    /// Only two of Android's SSL error codes exist here, while Android also defines NotYetValid,
    /// Expired, DateInvalid and Invalid.
    /// </summary>
    public enum SslErrorType { Idmismatch = 2, Untrusted = 3 }

    public class SslCertificate : Java.Lang.Object
    {
        internal SslCertificate(string issuedTo, string issuedBy, DateTime validNotBefore, DateTime validNotAfter)
        {
            IssuedTo = new DName(issuedTo); IssuedBy = new DName(issuedBy);
            ValidNotBeforeDate = new Java.Util.Date(new DateTimeOffset(validNotBefore.ToUniversalTime()).ToUnixTimeMilliseconds());
            ValidNotAfterDate = new Java.Util.Date(new DateTimeOffset(validNotAfter.ToUniversalTime()).ToUnixTimeMilliseconds());
        }

        public DName IssuedTo { get; }
        public DName IssuedBy { get; }
        public Java.Util.Date ValidNotBeforeDate { get; }
        public Java.Util.Date ValidNotAfterDate { get; }
        public override string ToString() => "Issued to: " + IssuedTo.GetDName() + ";\nIssued by: " + IssuedBy.GetDName();

        public class DName : Java.Lang.Object
        {
            readonly string name;
            internal DName(string dName) { name = dName ?? string.Empty; }
            public string GetDName() => name;
        }
    }

    public class SslError : Java.Lang.Object
    {
        internal SslError(SslErrorType error, SslCertificate certificate) { PrimaryError = error; Certificate = certificate; }
        public SslErrorType PrimaryError { get; }
        public SslCertificate Certificate { get; }
    }
}
