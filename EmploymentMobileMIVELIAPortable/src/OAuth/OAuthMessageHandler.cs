/*
 * Sits in the HttpClient handler chain. For requests whose URL starts with a configured intercept
 * prefix, it sets a Bearer authorization header from the current OIDC access token before passing
 * the request to the inner handler. The OIDC config is resolved lazily from IOIDCService and is
 * replaced whenever a config-changed message arrives through Xamarin.Forms MessagingCenter;
 * Dispose unsubscribes. Request and response bodies are written to the verbose log, and failures
 * are logged and rethrown.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.Models.OIDC;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable.OAuth
{
    public class OAuthMessageHandler : DelegatingHandler
    {
        private const string OIDCConfigChangedMessage = "OAuth.OIDCConfig.Changed";

        OIDCConfig _oIDCConfig;
        /// <summary>
        /// Resolves from ServiceFactory only while the cached field is null, so a message carrying
        /// null makes the next read resolve again.
        /// </summary>
        OIDCConfig OIDCConfig
        {
            get
            {
                if (_oIDCConfig == null)
                {
                    _oIDCConfig = ServiceFactory.Resolve<IOIDCService>().OIDCConfig;
                }

                return _oIDCConfig;
            }
        }


        /// <summary>
        /// Subscribes with this instance as the subscriber; Dispose must unsubscribe with the same
        /// message name to stop the callbacks.
        /// </summary>
        public OAuthMessageHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
            Xamarin.Forms.MessagingCenter.Subscribe<OIDCConfig>(this, OIDCConfigChangedMessage, (config) =>
            {
                Log.Verbose($"MessageHandler.ctor, {OIDCConfigChangedMessage} event with new config: {config}");
                _oIDCConfig = config;
            });
        }

        // This method is called before sending HTTP request and before SendAsync delegate is called
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Log.Verbose($"MessageHandler.SendAsync, Request:{Environment.NewLine}{request}");
            //Check to see if we need to inject the access token in the request Header
            if (OIDCConfig?.InterceptUrls?.Any() == true)
            {
                // Every prefix is checked, so several matches just set the same header again, and
                // no match leaves any existing header untouched. A null AccessToken still produces
                // "Bearer" with an empty value.
                foreach (var uri in OIDCConfig.InterceptUrls)
                {
                    var absoluteUri = request.RequestUri.ToString();

                    if (absoluteUri.StartsWith(uri))
                    {
                        Log.Verbose($"MessageHandler.SendAsync, We need to intercept url and inject auth header for url {absoluteUri}");
                        //We need to intercept
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", OIDCConfig.Token.AccessToken ?? string.Empty);
                    }
                }
            }

            // Requests without a body, such as plain GETs, skip body logging.
            if (request.Content != null)
            {
                var message = await request.Content.ReadAsStringAsync();
                Log.Verbose($"MessageHandler.SendAsync, Content:{Environment.NewLine}{message}");
            }



            try
            {
                // Forwards the request to the inner handler given to the constructor; the response
                // body is logged before the response goes back to the caller.
                var response = await base.SendAsync(request, cancellationToken);

                Log.Verbose($"MessageHandler.SendAsync, RequestUri: {request.RequestUri.AbsoluteUri}{Environment.NewLine}Response: {response}");

                if (response.Content != null)
                {

                    var message = await response.Content.ReadAsStringAsync();
                    Log.Verbose($"MessageHandler.SendAsync, Content: {message}");
                }

                return response;
            }
            catch (TaskCanceledException tce)
            {
                // Cancellations and HttpClient timeouts both arrive as TaskCanceledException; they
                // are logged only at Verbose level.
                Log.Verbose(tce, $"MessageHandler.SendAsync,  uri: {request.RequestUri},  TaskCanceledException");

                if (tce.InnerException != null)
                {
                    Log.Verbose(tce.InnerException, $"MessageHandler.SendAsync,  uri: {request.RequestUri},  Inner Exception");
                }

                // throw; rethrows the same exception with its original stack trace.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is logged as an error together with its inner exception, then
                // rethrown unchanged.
                Log.Error(ex, $"MessageHandler.SendAsync,  uri: {request.RequestUri},  Exception");

                if (ex.InnerException != null)
                {
                    Log.Error(ex.InnerException, $"MessageHandler.SendAsync,  uri: {request.RequestUri},  Inner Exception");
                }

                throw;
            }
        }


        protected override void Dispose(bool disposing)
        {
            // Unsubscribes before base disposal so MessagingCenter stops invoking the callback on
            // this handler.
            Xamarin.Forms.MessagingCenter.Unsubscribe<OIDCConfig>(this, OIDCConfigChangedMessage);
            base.Dispose(disposing);
        }

    }
}
