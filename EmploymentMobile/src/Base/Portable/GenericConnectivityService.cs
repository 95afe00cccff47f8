/*
 * Checks whether hosts can be reached over HTTP and records whether the back end is available in a
 * shared ConnectionState. IsBackEndAvailable reuses the stored result until it expires or a check
 * is forced. When a check fails it may show an alert, using IsInternetConnected to choose between
 * a connection message and a general error. Subclasses supply the platform's online and
 * mobile-network properties.
 */
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public class GenericConnectivityService : IConnectivityService
    {
        protected ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();
        protected IMessageService _messageService => ServiceFactory.Resolve<IMessageService>();

        public ConnectionState ConnectionState { get; } = new ConnectionState();
        protected int _delayBeforeCheckingStateInMS = 5000;
        readonly int _timeOutInSeconds = 10000;
        public bool HideErrorMsg { get; set; }

        public virtual bool IsDeviceOnline { get; }

        public virtual bool IsDeviceConnectedMobileNetwork { get; }

        public virtual void SubscribeToPlatformReconnectionAction() { }

        public virtual async Task<bool> IsHostReachable(string url)
        {
            var result = false;

            // No request is made when the device is offline, so the result stays false.
            if (ConnectionState.IsDeviceOnline)
            {
                try
                {
                    var cts = new CancellationToken();

                    // Only a 200 OK response counts as reachable, and any exception also gives
                    // false. The timeout value passed is tripled outside production, from 10000 to
                    // 30000.
                    result = (await HttpClientFactory.GetResponseAsync(new HttpRequestMessage(HttpMethod.Get, new Uri(url)), cts, !AppMetaData.Current.IsProduction,
                                                                       AppMetaData.Current.IsProduction ? _timeOutInSeconds : _timeOutInSeconds * 3)).StatusCode == HttpStatusCode.OK;
                }
                catch (Exception ex)
                {
                    result = false;
                    Log.Verbose($"{nameof(GenericConnectivityService)}.{nameof(IsHostReachable)} error: {ex.Message}");
                }
            }

            Log.Verbose($"{nameof(GenericConnectivityService)}.{nameof(IsHostReachable)}: {url} - {result}");
            return result;
        }

        public async Task<bool> IsBackEndAvailable(bool forceCheck = false)
        {
            if (forceCheck || ConnectionState.IsExpired(ConnectionStateType.BackEnd))
            {
                // The probe targets the Address endpoint with regions=true under the base service
                // URI, and its result becomes the stored availability.
                ConnectionState.IsBackEndAvailable = await IsHostReachable(new Uri($"{AppMetaData.Current.BaseServiceUri}Address?regions=true").AbsoluteUri);

                if (!ConnectionState.IsBackEndAvailable)
                {
                    // The alert is skipped when no top-most view exists, when the app's Offline
                    // setting is on, or when HideErrorMsg is set. The stored result is updated
                    // either way.
                    if (_topMostViewService?.view != null && !Helpers.Settings.Offline && !HideErrorMsg)
                    {
                        var title = "Not Connected";
                        var message = "Check your Internet connection and try again.";

                        // If the wider internet is reachable, the problem is treated as a service
                        // error rather than a lost connection, and the alert text changes to
                        // match.
                        if (await IsInternetConnected())
                        {
                            title = "Error";
                            message = "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.";
                        }

                        await _messageService.DisplayAlertMessageDialogForResult(title, message, "OK", null);
                    }
                }

                Log.Verbose($"{nameof(GenericConnectivityService)}.{nameof(IsBackEndAvailable)}: IsAvailable: {ConnectionState.IsBackEndAvailable}");
            }

            return ConnectionState.IsBackEndAvailable;
        }

        public async Task<bool> IsInternetConnected()
        {
            // Outside production this returns true without making any request. In production it
            // probes a public site.
            var result = !AppMetaData.Current.IsProduction;

            if (!result)
            {
                result = await IsHostReachable("https://google.com");
            }

            return result;
        }

        async Task<bool> IsJobActiveAvailable()
        {
            var result = !AppMetaData.Current.IsProduction;

            if (!result)
            {
                result = await IsHostReachable("https://jobactive.gov.au");
            }

            return result;
        }
    }
}
