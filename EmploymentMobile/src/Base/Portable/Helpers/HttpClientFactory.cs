using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable.Helpers
{
    /// <summary>
    /// One-off requests outside the shared WebServiceClient, such as reachability checks.
    /// </summary>
    public static class HttpClientFactory
    {
        /// <summary>
        /// Sends the request with the given timeout. With acceptAnyCertificate, server certificate
        /// errors are ignored (used outside production).
        /// </summary>
        public static async Task<HttpResponseMessage> GetResponseAsync(HttpRequestMessage request, CancellationToken cancellationToken, bool acceptAnyCertificate, int timeoutInSeconds)
        {
            var handler = new HttpClientHandler();
            if (acceptAnyCertificate)
            {
                handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true;
            }

            using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(timeoutInSeconds) })
            {
                return await client.SendAsync(request, cancellationToken);
            }
        }
    }
}
