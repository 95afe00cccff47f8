/*
 * Builds the HttpClient used for OAuth requests, with an OAuth message handler over an
 * HttpClientHandler that follows redirects, keeps cookies and can route through a configured web
 * proxy. The client is created lazily on first access to HttpClient and then reused for the life
 * of the instance. GetMethod maps method name strings to HttpMethod values for callers building
 * requests.
 */
using Employment.Mobile.MIVELIA.Portable.OAuth;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using System;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    public class OAuthRequest
    {
        private IOAuthProxySettings _oAuthProxySettings => ServiceFactory.Resolve<IOAuthProxySettings>();

        public OAuthRequest()
        {
            // MessageHandler is read inside the lambda, so the proxy settings are taken when
            // HttpClient is first used, not at construction, and later setting changes do not
            // affect a client already built.
            _apiClient = new Lazy<HttpClient>(() => new HttpClient(MessageHandler));
        }

        /// <summary>
        ///     Message Handler required to add OAuth Headers to the HTTP Request
        /// </summary>
        public OAuthMessageHandler MessageHandler
        {
            get
            {
                // Each read of this property builds a new handler chain; only the one captured by
                // the lazy client serves requests sent through HttpClient.
                var webRequestHandler = _oAuthProxySettings.UseProxy ? 
                    new HttpClientHandler
                    {
                        AllowAutoRedirect = true,
                        UseCookies = true,
                        UseProxy = true,
                        Proxy = new WebProxy(_oAuthProxySettings.WebProxyAddress, _oAuthProxySettings.WebProxyPort),
                        ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback
                    } : 
                    new HttpClientHandler
                    {
                        AllowAutoRedirect = true,
                        UseCookies = true,
                        ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback
                    };

                return new OAuthMessageHandler(webRequestHandler);
            }
        }

        /// <summary>
        ///     Get's the HTTP Client Lazily - only one is created per instance of this service.
        /// </summary>
        public HttpClient HttpClient => _apiClient.Value;

        /// <summary>
        ///     The HTTP Client used when sending requests
        /// </summary>
        private readonly Lazy<HttpClient> _apiClient;

        /// <summary>
        ///     Convert a string Method to an HttpMethod type
        /// </summary>
        public HttpMethod GetMethod(string method)
        {
            // Upper-casing first makes the match case-insensitive, so "post" maps to
            // HttpMethod.Post; a null string throws here, before the switch.
            method = method.ToUpper();

            switch (method)
            {
                case "GET":
                    return HttpMethod.Get;
                case "POST":
                    return HttpMethod.Post;
                case "PUT":
                    return HttpMethod.Put;
                case "HEAD":
                    return HttpMethod.Head;
                case "DELETE":
                    return HttpMethod.Delete;
                case "TRACE":
                    return HttpMethod.Trace;
                case "OPTIONS":
                    return HttpMethod.Options;
                case "PATCH":
                    // PATCH is built from its name rather than taken from a static HttpMethod
                    // field.
                    return new HttpMethod("PATCH");
            }

            // Any name not listed, such as "CONNECT", ends here and throws.
            throw new ArgumentException("method");
        }

        /// <summary>
        /// Callback that logs the SSL certificate details and accepts it only when it has no policy errors
        /// </summary>
        /// <param name="httpRequestMessage"></param>
        /// <param name="x509Certificate2"></param>
        /// <param name="x509Chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private bool ServerCertificateCustomValidationCallback(
                HttpRequestMessage httpRequestMessage, 
                X509Certificate2 x509Certificate2, 
                X509Chain x509Chain, 
                System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            Log.Verbose($"Requested URI: {httpRequestMessage.RequestUri}");
            Log.Verbose("Effective date: " + x509Certificate2.GetEffectiveDateString());
            Log.Verbose("Exp date: " + x509Certificate2.GetExpirationDateString());
            Log.Verbose("Issuer: " + x509Certificate2.Issuer);
            Log.Verbose("Subject: " + x509Certificate2.Subject);
            Log.Verbose($"Errors: {sslPolicyErrors}");

            // Certificate details are logged at verbose level on every check, and any policy
            // error, such as a name mismatch or an untrusted chain, rejects the connection.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
