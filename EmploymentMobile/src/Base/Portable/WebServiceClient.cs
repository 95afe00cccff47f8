/*
 * Sends JSON and BSON requests through an HttpClient that can be shared, turns the responses into
 * typed results, and downloads files into a local cache using conditional headers. The DELETE,
 * GET, POST, BSON POST, PATCH and PUT methods all run the same loop: check cancellation and
 * back-end reachability, refresh the default headers under a static mutex, send, and pass the
 * response to ProcessResponseContent or ProcessBsonResponseContent. The loop makes at most three
 * attempts, and only exceptions use up an attempt. Failed status codes go through
 * ProcessResponseFailed, which re-authenticates on 401 and redirects and sends server errors to
 * ProcessResponseErrors to show a dialog. Accept, conditional and identity headers live on the
 * client's shared DefaultRequestHeaders, so each method adds and clears them around its own call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// The per-instance flags HandleBadRequest, ShowErrorMsg and DisableNullInputValues apply to
    /// every call made through one instance, and they change how input is serialized and how errors
    /// are reported.
    /// </summary>
    public class WebServiceClient : IWebServiceClient
    {
        #region Properties

        /// <summary>
        /// If LastWebException was not null the HTTP error response would have been a WebException not a normal HttpResponse
        /// WebException are the only HTTP exceptions C# has, not even a 404 gives a HttpResponse. That's what happens when server can be found.
        /// </summary>
        public WebException LastWebException;

        /// <summary>
        /// This is read from AppMetaData on every access, so it always follows the current
        /// metadata; BaseFileStorageUri is derived from it.
        /// </summary>
        public string BaseServiceUriString => AppMetaData.Current.BaseServiceUri;

        /// <summary>
        /// Each of these service properties resolves through ServiceFactory on every access and
        /// does not cache the instance.
        /// </summary>
        private IConnectivityService connectivityService => ServiceFactory.Resolve<IConnectivityService>();

        private IMessageService messageService => ServiceFactory.Resolve<IMessageService>();
        private FileService fileService => ServiceFactory.Resolve<FileService>();
        protected ITopMostViewService _topMostViewService => ServiceFactory.Resolve<ITopMostViewService>();
        /// <summary>
        /// Used only to record InvalidOperationExceptions raised by file downloads.
        /// </summary>
        protected ITrackService trackService => ServiceFactory.Resolve<ITrackService>();
        /// <summary>
        /// Cache of DownloadFile records keyed by file name; _GetCachedFileAsync reads and saves
        /// it.
        /// </summary>
        protected DownloadFileDAL DownloadFileCache => ServiceFactory.Resolve<DownloadFileDAL>();
        /// <summary>
        /// Null when the resolved service is null or has no view. A null view suppresses most
        /// dialogs and makes ShouldRetryRequest skip the back-end availability check.
        /// </summary>
        protected IBaseView view => _topMostViewService?.view;
        /// <summary>
        /// Null unless the top view implements IAuthenticatedBaseView; AuthenticateUserAsync does
        /// nothing in that case.
        /// </summary>
        protected IAuthenticatedBaseView authenticatedView => view as IAuthenticatedBaseView;

        /// <summary>
        /// Number of milliseconds PopulateClientHeaders waits for the mutex before it leaves the
        /// headers unchanged for that attempt.
        /// </summary>
        protected readonly int _timeout;
        /// <summary>
        /// Static, so one lock guards header edits across all instances. This matters because
        /// instances may hold the same static HttpClient and therefore the same
        /// DefaultRequestHeaders.
        /// </summary>
        protected static readonly Mutex _mutex = new Mutex();
        protected HttpClientHandler httpClientHandler;
        /// <summary>
        /// Header name checked before the User-Agent is added, so the header is added only once per
        /// client.
        /// </summary>
        private string userAgentKey = "User-Agent";
        /// <summary>
        /// ProcessResponseErrors clears this, and AuthenticateUserAsync sets it to the outcome of
        /// re-authentication.
        /// </summary>
        protected bool shouldRetryRequest;

        /// <summary>
        /// Decompressor for the download in progress. InitialiseDecompression must create it before
        /// ReadDecompressedContentAsync is called.
        /// </summary>
        private GZipStream DeviceIOGZipStream { get; set; }
        /// <summary>
        /// Attempt limit for each verb's loop. An attempt that gets any HTTP response, success or
        /// failure, ends the loop; only exceptions use up further attempts.
        /// </summary>
        private int MaxRetries = 3;
        /// <summary>
        /// A 16 KB read buffer; gzip downloads use four times this size (64 KB).
        /// </summary>
        private int BufferSize = 1024 * 16;

        /// <summary>
        /// Set to true to avoid sending null values to the server when using an HttpGet request.
        /// </summary>
        public bool DisableNullInputValues { get; set; }

        /// <summary>
        /// The platform-provided shared client instance.
        /// </summary>
        public static HttpClient PlatformProvidedClient { get; set; }

        /// <summary>
        /// The fallback HTTP client instance. This will be used only if <see cref="PlatformProvidedClient"/> is null or
        /// no longer usable.
        /// </summary>
        public static HttpClient FallbackHttpClient { get; set; }

        /// <summary>
        /// The client this instance uses, chosen once in the constructor.
        /// </summary>
        public HttpClient HttpClient { get; set; }

        /// <summary>
        /// Uses the platform's client when it provides one, else a managed client kept as the
        /// fallback.
        /// </summary>
        public WebServiceClient()
        {
            // The fallback is static and is created only on the first construction, so every
            // instance shares one managed client.
            FallbackHttpClient = FallbackHttpClient ?? new HttpClient();
            // If PlatformProvidedClient is assigned after an instance is built, that instance
            // keeps the client it picked here.
            HttpClient = PlatformProvidedClient ?? FallbackHttpClient;
        }

        // determine whether or not to just return a null object when the server responds with 400 Bad Request
        // the other default error handling happens only if the status code is NOT 400 Bad Request
        public bool HandleBadRequest { get; set; }

        /// <summary>
        /// Error, progress and disk-space dialogs appear only when this is true and a view is
        /// present. The network error dialog in _GetCachedFileAsync checks only this flag.
        /// </summary>
        public bool ShowErrorMsg { get; set; }

        /// <summary>
        /// Derived on first use by replacing "/api" in BaseServiceUriString with AppMetaData's
        /// BaseFilePath. For example, a base ending in "/api" with BaseFilePath "/files" ends in
        /// "/files" instead. string.Replace swaps every occurrence of "/api". The result is cached
        /// once it is non-blank, so later changes to the base URI are not picked up.
        /// </summary>
        public string BaseFileStorageUri
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_BaseFileStorageUri))
                {
                    _BaseFileStorageUri = BaseServiceUriString.Replace("/api", AppMetaData.Current.BaseFilePath);
                }
                return _BaseFileStorageUri;
            }
        }
        private string _BaseFileStorageUri;
        #endregion Properties

        #region File Upload/Download

        /// <summary>
        /// Wraps the response stream so that reads return decompressed bytes, and replaces the
        /// stream used by the previous compressed download.
        /// </summary>
        private void InitialiseDecompression(Stream httpStream)
        {
            DeviceIOGZipStream = new GZipStream(httpStream, CompressionMode.Decompress);
        }

        /// <summary>
        /// Performs the decompression of the stream asynchronously
        /// </summary>
        /// <param name="contentBuffer"></param>
        /// <returns></returns>
        private async Task<int> ReadDecompressedContentAsync(byte[] contentBuffer)
        {
            // Returns the number of decompressed bytes written into the buffer, or 0 once the gzip
            // data is exhausted, which ends DownloadFile's read loop.
            return await DeviceIOGZipStream.ReadAsync(contentBuffer, 0, contentBuffer.Length);
        }

        #endregion File Upload/Download

        #region HttpDelete

        /// <summary>
        /// The convenience overloads forward to the string-and-token version with
        /// CancellationToken.None; the Uri overloads pass AbsoluteUri.
        /// </summary>
        public async Task<TOut> DeleteAsync<TOut>(string requestUri)
        {
            return await DeleteAsync<TOut>(requestUri, CancellationToken.None);
        }

        public async Task<TOut> DeleteAsync<TOut>(Uri requestUri)
        {
            return await DeleteAsync<TOut>(requestUri.AbsoluteUri, CancellationToken.None);
        }

        /// <summary>
        /// Each pass checks ShouldRetryRequest, refreshes the headers, sends the request and
        /// processes the response. A processed response, successful or not, breaks out of the loop,
        /// while an exception counts as an attempt and the loop runs again.
        /// </summary>
        public async Task<TOut> DeleteAsync<TOut>(string requestUri, CancellationToken cancellationToken)
        {
            LastWebException = null; // reset each request
            TOut objResponse = default;
            var connectionError = false;
            var retryCounter = 0;

            while (retryCounter < MaxRetries)
            {
                // When cancellation is requested, or a view is showing and the back end reports
                // itself unavailable, the loop ends and default(TOut) is returned. No dialog
                // appears unless an earlier attempt set connectionError.
                if (!await ShouldRetryRequest(cancellationToken))
                {
                    break;
                }

                // Refreshed before each attempt so the current authentication token applies and
                // any conditional headers left by a file download are removed.
                PopulateClientHeaders();
                try
                {
                    var httpResponse = await HttpClient.DeleteAsync(requestUri, cancellationToken);
                    objResponse = await ProcessResponseContent<TOut>(httpResponse);
                    break;
                }
                catch (OperationCanceledException e)
                {
                    // Rethrows only when the exception's token reports cancellation; otherwise the
                    // attempt is counted and the loop tries again.
                    ProcessResponseCancel(e.CancellationToken);
                }
                catch (WebException e)
                {
                    connectionError = true;
                    LastWebException = e;
                    Log.Error(e, "WebServiceClient.DeleteAsync, uri: " + requestUri);
                }
                catch (Exception)
                {
                    // Any other failure marks a connection error without logging it.
                    connectionError = true;
                }
                retryCounter++;
            }

            // Set by any failing attempt. The dialog is shown once, after the loop, with an empty
            // message that ProcessResponseErrors replaces with its default text.
            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return objResponse;
        }

        public async Task<TOut> DeleteAsync<TOut>(Uri requestUri, CancellationToken cancellationToken)
        {
            return await DeleteAsync<TOut>(requestUri.AbsoluteUri, cancellationToken);
        }

        #endregion HttpDelete

        #region HttpGet

        /// <summary>
        /// Overloads that turn the input object into query parameters and forward to the
        /// string-and-token version.
        /// </summary>
        public async Task<TOut> GetAsync<TIn, TOut>(string requestUri, TIn content)
        {
            return await GetAsync<TIn, TOut>(requestUri, content, CancellationToken.None);
        }

        public async Task<TOut> GetAsync<TIn, TOut>(Uri requestUri, TIn content)
        {
            return await GetAsync<TIn, TOut>(requestUri.AbsoluteUri, content, CancellationToken.None);
        }

        public async Task<TOut> GetAsync<TIn, TOut>(Uri requestUri, TIn content, CancellationToken cancellationToken)
        {
            return await GetAsync<TIn, TOut>(requestUri.AbsoluteUri, content, cancellationToken);
        }

        /// <summary>
        /// Serializes the input to JSON, flattens it into a dictionary with JSONHelper, and appends
        /// each pair as key=value&amp;. For example, pairs Page→2 and Size→10 turn a URI ending in
        /// "/jobs" into one ending in "/jobs?Page=2&amp;Size=10". DisableNullInputValues is passed
        /// to the serialization settings here, as it is for POST and PUT bodies.
        /// </summary>
        public async Task<TOut> GetAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken)
        {
            var jsonData = JsonConvert.SerializeObject(content, JSONHelper.GetJsonSerializationSettings(DisableNullInputValues));
            var urlBuilder = new StringBuilder(requestUri);
            var jsonDataDictionary = JSONHelper.ProcessJSONDataObjectString(jsonData);

            // convert the json parameters to query string
            if (jsonDataDictionary.Count > 0)
            {
                // '?' is added only when the URI has none yet.
                if (requestUri.IndexOf('?') < 0)
                {
                    urlBuilder.Append('?');
                }

                foreach (var parameter in jsonDataDictionary)
                {
                    urlBuilder.Append(parameter.Key + "=" + parameter.Value + "&");
                }

                // Drops the trailing '&' left by the last pair.
                urlBuilder.Remove(urlBuilder.Length - 1, 1);
            }

            var response = await GetAsync<TOut>(urlBuilder.ToString(), cancellationToken);
            // Clears any Accept entries on the client's default headers after the call.
            HttpClient.DefaultRequestHeaders.Accept.Clear();
            return response;
        }

        public async Task<TOut> GetAsync<TOut>(string requestUri)
        {
            return await GetAsync<TOut>(requestUri, CancellationToken.None);
        }

        public async Task<TOut> GetAsync<TOut>(Uri requestUri)
        {
            return await GetAsync<TOut>(requestUri.AbsoluteUri, CancellationToken.None);
        }

        public async Task<TOut> GetAsync<TOut>(Uri requestUri, CancellationToken cancellationToken)
        {
            return await GetAsync<TOut>(requestUri.AbsoluteUri, cancellationToken);
        }

        /// <summary>
        /// Same loop as DeleteAsync, except that general exceptions are only logged and do not set
        /// connectionError. They are retried, and if every attempt fails that way, default(TOut) is
        /// returned without a dialog.
        /// </summary>
        public async Task<TOut> GetAsync<TOut>(string requestUri, CancellationToken cancellationToken)
        {
            LastWebException = null; // reset each request
            TOut objResponse = default;
            var connectionError = false;
            var retryCounter = 0;

            while (retryCounter < MaxRetries)
            {
                if (!await ShouldRetryRequest(cancellationToken))
                {
                    break;
                }

                PopulateClientHeaders();
                try
                {
                    var httpResponse = await HttpClient.GetAsync(requestUri, cancellationToken);
                    objResponse = await ProcessResponseContent<TOut>(httpResponse);
                    break;
                }
                catch (OperationCanceledException e)
                {
                    ProcessResponseCancel(e.CancellationToken);
                }
                catch (WebException e)
                {
                    connectionError = true;
                    LastWebException = e;
                    Log.Error(e, "WebServiceClient.GetAsync, uri: " + requestUri);
                }
                catch (Exception e)
                {
                    Log.Error(e, "WebServiceClient.GetAsync<TOut> exception, uri: " + requestUri);
                }

                retryCounter++;
            }

            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return objResponse;
        }
        #endregion HttpGet

        #region HttpPost Implementation

        /// <summary>
        /// Overloads that forward to the string-and-token JSON version.
        /// </summary>
        public async Task<TOut> PostAsync<TIn, TOut>(string requestUri, TIn content)
        {
            return await PostAsync<TIn, TOut>(requestUri, content, CancellationToken.None);
        }

        public async Task<TOut> PostAsync<TIn, TOut>(Uri requestUri, TIn content)
        {
            return await PostAsync<TIn, TOut>(requestUri.AbsoluteUri, content, CancellationToken.None);
        }

        public async Task<TOut> PostAsync<TIn, TOut>(Uri requestUri, TIn content, CancellationToken cancellationToken)
        {
            return await PostAsync<TIn, TOut>(requestUri.AbsoluteUri, content, cancellationToken);
        }

        /// <summary>
        /// Serializes the input to UTF-8 JSON and forwards it to the HttpContent overload. The JSON
        /// Accept entry is added to the client's default headers for the duration of the request
        /// and cleared afterwards.
        /// </summary>
        public async Task<TOut> PostAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken)
        {
            var jsonData = JsonConvert.SerializeObject(content, JSONHelper.GetJsonSerializationSettings(DisableNullInputValues));

            var requestContentInput = new StringContent(jsonData, Encoding.UTF8, "application/json");
            HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = await PostAsync<TOut>(requestUri, requestContentInput, cancellationToken);
            HttpClient.DefaultRequestHeaders.Accept.Clear();

            return response;
        }

        #endregion HttpPost Implementation

        #region HttpPostBson Implementation

        /// <summary>
        /// Forwards with CancellationToken.None.
        /// </summary>
        public async Task<TOut> PostBsonAsync<TIn, TOut>(string requestUri, TIn content)
        {
            return await PostBsonAsync<TIn, TOut>(requestUri, content, CancellationToken.None);
        }

        /// <summary>
        /// BSON variant of the loop. The body is built once by SerializeBson and reused on every
        /// attempt, the Accept header advertises application/bson, and responses go through
        /// ProcessBsonResponseContent.
        /// </summary>
        public async Task<TOut> PostBsonAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken)
        {
            LastWebException = null;

            HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/bson"));
            var bson = SerializeBson(content);

            var byteArrayContent = new ByteArrayContent(bson);
            // The content type is set explicitly because ByteArrayContent carries none by default.
            byteArrayContent.Headers.ContentType = new MediaTypeHeaderValue("application/bson");
            TOut objResponse = default;

            var connectionError = false;
            var retryCounter = 0;

            while (retryCounter < MaxRetries)
            {
                if (!await ShouldRetryRequest(cancellationToken))
                {
                    break;
                }

                PopulateClientHeaders();
                try
                {
                    var httpResponse = await HttpClient.PostAsync(requestUri, byteArrayContent, cancellationToken);
                    objResponse = await ProcessBsonResponseContent<TOut>(httpResponse);
                    break;
                }
                catch (OperationCanceledException e)
                {
                    ProcessResponseCancel(e.CancellationToken);
                }
                catch (WebException e)
                {
                    connectionError = true;
                    LastWebException = e;
                    Log.Error(e, "WebServiceClient.PostBsonAsync, uri: " + requestUri);
                }
                catch (Exception)
                {
                    connectionError = true;
                }
                retryCounter++;
            }

            // Removes the BSON Accept entry after all attempts, whether or not any of them
            // succeeded.
            HttpClient.DefaultRequestHeaders.Accept.Remove(new MediaTypeWithQualityHeaderValue("application/bson"));

            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return objResponse;
        }

        /// <summary>
        /// Mirrors ProcessResponseContent for binary bodies. A 204 becomes true converted to TOut;
        /// otherwise the bytes are decoded as BSON. If decoding throws a JsonException,
        /// Convert.ChangeType is tried on the raw bytes, which succeeds only when TOut is byte[]
        /// because arrays are not IConvertible, and then the true fallback is tried. Failed
        /// statuses go to ProcessResponseFailed, and default(TOut) is returned.
        /// </summary>
        protected virtual async Task<TOut> ProcessBsonResponseContent<TOut>(HttpResponseMessage httpResponse)
        {
            TOut objResponse = default;
            // A 400 is treated as content only when HandleBadRequest is set; otherwise it takes
            // the failure path like any other non-success status.
            if (httpResponse.IsSuccessStatusCode || (HandleBadRequest && httpResponse.StatusCode == HttpStatusCode.BadRequest))
            {
                var bsonData = await httpResponse.Content.ReadAsByteArrayAsync();
                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    // no content not valid json error, change response into a basic true
                    try
                    {
                        // Converting true gives true for bool, "True" for string and 1 for numeric
                        // types. Other types throw, and default is kept.
                        objResponse = (TOut)Convert.ChangeType(true, typeof(TOut));
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, $"WebServiceClient.ProcessBsonResponseContent: HttpStatusCode.NoContent, uri: {httpResponse.RequestMessage.RequestUri}");
                    }
                }
                else
                {
                    try
                    {
                        objResponse = DeserializeBson<TOut>(bsonData);
                    }
                    catch (JsonException) // in case there is a string response from the server
                    {
                        try
                        {
                            objResponse = (TOut)Convert.ChangeType(bsonData, typeof(TOut));
                        }
                        catch
                        {
                            // convert to a boolean true in case the value is null
                            try
                            {
                                objResponse = (TOut)Convert.ChangeType(true, typeof(TOut));
                            }
                            catch (Exception e)
                            {
                                Log.Error(e, $"WebServiceClient.ProcessBsonResponseContent: HttpStatusCode.NoContent, uri: {httpResponse.RequestMessage.RequestUri}");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "WebServiceClient.ProcessBsonResponseContent: Default error caught");
                    }
                }
            }
            else
            {
                await ProcessResponseFailed(httpResponse);
            }

            return objResponse;
        }

        #endregion HttpPostBson Implementation

        #region HttpPost And Patch Implementation

        /// <summary>
        /// Overloads that take prepared HttpContent. The content is sent as given and is owned by
        /// the caller.
        /// </summary>
        public async Task<TOut> PostAsync<TOut>(string requestUri, HttpContent content)
        {
            return await PostAsync<TOut>(requestUri, content, CancellationToken.None);
        }

        public async Task<TOut> PostAsync<TOut>(Uri requestUri, HttpContent content)
        {
            return await PostAsync<TOut>(requestUri.AbsoluteUri, content, CancellationToken.None);
        }

        public async Task<TOut> PostAsync<TOut>(Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            return await PostAsync<TOut>(requestUri.AbsoluteUri, content, cancellationToken);
        }

        /// <summary>
        /// Logs the URI at Information level, then runs the shared loop. The same HttpContent
        /// instance is passed to every attempt.
        /// </summary>
        public async Task<TOut> PostAsync<TOut>(string requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            LastWebException = null; // reset each request

            Log.Information(requestUri);
            TOut objResponse = default;
            var connectionError = false;
            var retryCounter = 0;

            while (retryCounter < MaxRetries)
            {
                if (!await ShouldRetryRequest(cancellationToken))
                {
                    break;
                }

                PopulateClientHeaders();
                try
                {
                    var httpResponse = await HttpClient.PostAsync(requestUri, content, cancellationToken);
                    objResponse = await ProcessResponseContent<TOut>(httpResponse);
                    break;
                }
                catch (OperationCanceledException e)
                {
                    ProcessResponseCancel(e.CancellationToken);
                }
                catch (WebException e)
                {
                    connectionError = true;
                    LastWebException = e;
                    Log.Error(e, "WebServiceClient.PostAsync, uri: " + requestUri);
                }
                catch (InvalidOperationException e) when (cancellationToken.IsCancellationRequested)
                {
                    ProcessResponseCancel(cancellationToken);
                }
                catch (InvalidOperationException e)
                {
                    connectionError = true;
                    Log.Error(e, "WebServiceClient.PostAsync, uri: " + requestUri);
                }
                catch (Exception e)
                {
                    // Other exceptions mark a connection error without logging it.
                    connectionError = true;
                }
                retryCounter++;
            }

            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return objResponse;
        }

        /// <summary>
        /// The string overloads build an absolute Uri. A relative string makes the Uri constructor
        /// throw UriFormatException before any request is made.
        /// </summary>
        public async Task<TOut> PatchAsync<TOut>(string requestUri, HttpContent content)
        {
            return await PatchAsync<TOut>(new Uri(requestUri), content, CancellationToken.None);
        }

        public async Task<TOut> PatchAsync<TOut>(Uri requestUri, HttpContent content)
        {
            return await PatchAsync<TOut>(requestUri, content, CancellationToken.None);
        }

        public async Task<TOut> PatchAsync<TOut>(string requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            return await PatchAsync<TOut>(new Uri(requestUri), content, cancellationToken);
        }

        /// <summary>
        /// Protected; public callers reach it through the string overloads or through the Uri
        /// overload without a token.
        /// </summary>
        protected async Task<TOut> PatchAsync<TOut>(Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            LastWebException = null; // reset each request

            TOut objResponse = default;

            // The PATCH method is shared, and a new request is built for each attempt.
            var method = new HttpMethod("PATCH");

            var connectionError = false;
            var retryCounter = 0;

            while (retryCounter < MaxRetries)
            {
                if (!await ShouldRetryRequest(cancellationToken))
                {
                    break;
                }

                PopulateClientHeaders();
                try
                {
                    // A new HttpRequestMessage is needed for each attempt because a request
                    // message can be sent only once. The content object is shared across those
                    // messages.
                    var request = new HttpRequestMessage(method, requestUri)
                    {
                        Content = content
                    };
                    var httpResponse = await HttpClient.SendAsync(request, cancellationToken);
                    objResponse = await ProcessResponseContent<TOut>(httpResponse);
                    break;
                }
                catch (OperationCanceledException e)
                {
                    ProcessResponseCancel(e.CancellationToken);
                }
                catch (WebException e)
                {
                    connectionError = true;
                    LastWebException = e;
                    Log.Error(e, $"WebServiceClient.PatchAsync, uri: {requestUri}");
                }
                catch (Exception e)
                {
                    connectionError = true;
                }

                retryCounter++;
            }

            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return objResponse;
        }

        #endregion HttpPost And Patch Implementation

        #region HttpPut

        /// <summary>
        /// Overloads that forward to the string-and-token version.
        /// </summary>
        public async Task<TOut> PutAsync<TIn, TOut>(string requestUri, TIn content)
        {
            return await PutAsync<TIn, TOut>(requestUri, content, CancellationToken.None);
        }

        public async Task<TOut> PutAsync<TIn, TOut>(Uri requestUri, TIn content)
        {
            return await PutAsync<TIn, TOut>(requestUri.AbsoluteUri, content, CancellationToken.None);
        }

        public async Task<TOut> PutAsync<TIn, TOut>(Uri requestUri, TIn content, CancellationToken cancellationToken)
        {
            return await PutAsync<TIn, TOut>(requestUri.AbsoluteUri, content, cancellationToken);
        }

        /// <summary>
        /// Builds the JSON body once outside the loop and reuses it on every attempt. The JSON
        /// Accept entry is added before the loop and cleared after it.
        /// </summary>
        public async Task<TOut> PutAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken)
        {
            LastWebException = null; // reset each request

            TOut objResponse = default;
            var jsonData = JsonConvert.SerializeObject(content, JSONHelper.GetJsonSerializationSettings(DisableNullInputValues));

            var requestContentInput = new StringContent(jsonData, Encoding.UTF8, "application/json");
            HttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var connectionError = false;
            var retryCounter = 0;

            while (retryCounter < MaxRetries)
            {
                if (!await ShouldRetryRequest(cancellationToken))
                {
                    break;
                }

                PopulateClientHeaders();
                try
                {
                    var httpResponse = await HttpClient.PutAsync(requestUri, requestContentInput, cancellationToken);
                    objResponse = await ProcessResponseContent<TOut>(httpResponse);
                    break;
                }
                catch (OperationCanceledException e)
                {
                    ProcessResponseCancel(e.CancellationToken);
                }
                catch (WebException e)
                {
                    connectionError = true;
                    LastWebException = e;
                    Log.Error(e, "WebServiceClient.PutAsync, uri: " + requestUri);
                }
                catch (Exception)
                {
                    connectionError = true;
                }
                retryCounter++;
            }

            HttpClient.DefaultRequestHeaders.Accept.Clear();

            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return objResponse;
        }

        #endregion HttpPut

        #region HttpFile

        /// <summary>
        /// Downloads a file into the local cache and returns its metadata record. The headers are
        /// refreshed once, since there is no retry loop here, and a browser-style User-Agent is
        /// added if absent. The download runs through ExecuteTaskWithProgressDialogAsync when a
        /// view is showing and ShowErrorMsg is set. Returns null after a WebException, after a
        /// cancellation whose token is not cancelled, or when a file-access error occurs on every
        /// client tried.
        /// </summary>
        public async Task<DownloadFile> GetFileAndReturnMetadataAsync(string fileName, string requestUri)
        {
            LastWebException = null; // reset each request
            DownloadFile downloadFile = null;
            // The token source is local; it is handed to the progress dialog and to the download,
            // and no token from the caller is involved.
            var cts = new CancellationTokenSource();
            // Stays null, so DownloadFile makes no progress reports on this path.
            Progress<IProgressStatus> progressReporter = null;
            var connectionError = false;
            PopulateClientHeaders();

            var defaultRequestHeaders = HttpClient.DefaultRequestHeaders;
            // The User-Agent is added once and then stays in the client's default headers for all
            // later requests, not just downloads.
            if (!defaultRequestHeaders.Contains(userAgentKey))
            {
                defaultRequestHeaders.Add(userAgentKey, GetUserAgent());
            }

            try
            {
                if (view != null && ShowErrorMsg)
                {
                    await messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...",
                        async () => { downloadFile = await GetCachedFileAsync(fileName, requestUri, cts, progressReporter); }, progressReporter, cts);
                }
                else
                {
                    downloadFile = await GetCachedFileAsync(fileName, requestUri, cts, progressReporter);
                }
            }
            catch (OperationCanceledException e)
            {
                ProcessResponseCancel(e.CancellationToken);
            }
            catch (WebException e)
            {
                connectionError = true;
                LastWebException = e;
                Log.Error(e, "WebServiceClient.GetFileAsync, uri: " + requestUri + ", WebException");
            }
            catch (Exception e)
            {
                // Other exceptions are logged and rethrown to the caller, and the finally block
                // still clears Accept.
                Log.Error(e, "AWebServiceClient.GetFileAsync, uri: " + requestUri + ", Exception");
                throw;
            }
            finally
            {
                HttpClient.DefaultRequestHeaders.Accept.Clear();
            }

            if (connectionError)
            {
                await ProcessResponseErrors(string.Empty);
            }

            return downloadFile;
        }

        /// <summary>
        /// Downloads the file from
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="fileName"></param>
        /// <param name="httpContent"></param>
        /// <param name="totalFileSizeBytes"></param>
        /// <param name="progressReporter"></param>
        protected async Task<bool> DownloadFile(CancellationToken ct, string fileName, HttpContent httpContent, long totalFileSizeBytes, IProgress<IProgressStatus> progressReporter)
        {
            // Streams the body to fileName through FileService in chunks. It returns true only
            // when at least one chunk was saved and no save failed. An empty body therefore
            // returns false and the file is deleted, as is the file when its stream could not be
            // started.
            var downloadFileSuccessful = false;
            using (var httpResponseStream = await httpContent.ReadAsStreamAsync())
            {
                // The progress report reads CurrentTotalBytesRead from this wrapper, and the
                // decompressor also reads through it.
                using (var downloadProgressStream = new DownloadStream(httpResponseStream))
                {
                    var readBytesCount = 0;
                    var responseBuffer = new byte[BufferSize];

                    // Content-Encoding gzip switches to the larger buffer and to the decompressing
                    // reader.
                    var isContentCompressed = httpContent.Headers.ContentEncoding.Contains("gzip");

                    if (isContentCompressed)
                    {
                        responseBuffer = new byte[BufferSize * 4];
                        InitialiseDecompression(downloadProgressStream);
                    }

                    if (fileService.StartFileStream(fileName))
                    {
                        do
                        {
                            // On cancellation the partial file is closed and deleted before the
                            // OperationCanceledException is thrown, so no truncated file is left
                            // behind.
                            if (ct.IsCancellationRequested)
                            {
                                fileService.EndFileStream(fileName);
                                fileService.Delete(fileName);
                                ct.ThrowIfCancellationRequested();
                            }

                            try
                            {
                                readBytesCount = isContentCompressed
                                    ? await ReadDecompressedContentAsync(responseBuffer)
                                    : await downloadProgressStream.ReadAsync(responseBuffer, 0, responseBuffer.Length);
                            }
                            catch (Exception e)
                            {
                                // A read failure also closes and deletes the partial file before
                                // the exception is rethrown.
                                fileService.EndFileStream(fileName);
                                fileService.Delete(fileName);
                                throw e;
                            }

                            if (readBytesCount > 0)
                            {
                                // The buffer is shrunk to the number of bytes read because
                                // SaveToFileStreamFromBytes writes the whole array. For example, a
                                // read of 3000 bytes into the 16384-byte buffer leaves a 3000-byte
                                // array to save.
                                if (readBytesCount < responseBuffer.Length)
                                {
                                    Array.Resize(ref responseBuffer, readBytesCount);
                                }

                                // HTML chunks are checked for the relative resource prefix,
                                // matched case-insensitively. When it is found, the chunk is
                                // passed to HtmlHelper.ReplaceHtmlTag with BaseFileStorageUri as
                                // the replacement, and the result is saved in place of the
                                // original bytes.
                                if (httpContent.Headers.ContentType.MediaType.Equals("text/html"))
                                {
                                    var stringResult = Encoding.UTF8.GetString(responseBuffer, 0, responseBuffer.Length);
                                    if (stringResult.ToLowerInvariant().Contains("~/content/jobseeker/"))
                                    {
                                        var replacedString = HtmlHelper.ReplaceHtmlTag(stringResult, "~/Content/JobSeeker/", BaseFileStorageUri ?? "");
                                        responseBuffer = Encoding.UTF8.GetBytes(replacedString);
                                        // readBytesCount takes the rewritten length so the loop
                                        // still sees a non-zero read.
                                        readBytesCount = responseBuffer.Length;

                                        Log.Verbose("WebServiceClient.DownloadFile: File was intercepted and resources were redirected to this environments version of Hydra at " + BaseFileStorageUri);
                                    }
                                }

                                // A false result from the file service is reported as lack of disk
                                // space. An optional popup is shown, the loop stops, and the file
                                // is deleted below.
                                downloadFileSuccessful = fileService.SaveToFileStreamFromBytes(fileName, responseBuffer);
                                if (!downloadFileSuccessful)
                                {
                                    if (view != null && ShowErrorMsg)
                                    {
                                        messageService.DisplayPopupMessage("An error was encountered with the file download. Insufficient Disk Space.");
                                    }

                                    break;
                                }

                                if (progressReporter != null)
                                {
                                    // totalFileSizeBytes is whatever the caller passes;
                                    // _GetCachedFileAsync passes 0.
                                    var progress = new ProgressDownloadBytes(downloadProgressStream.CurrentTotalBytesRead, totalFileSizeBytes);
                                    progressReporter.Report(progress);
                                }
                            }
                        }
                        while (readBytesCount != 0);

                        fileService.EndFileStream(fileName);
                    }

                    if (downloadFileSuccessful)
                    {
                        // The file's modified time follows the server's Last-Modified header;
                        // without one, it is set to a day before DateTimeHelper.CurrentDate.
                        fileService.SetModified(fileName, httpContent.Headers.LastModified?.DateTime ?? DateTimeHelper.CurrentDate.AddDays(-1));
                    }
                    else
                    {
                        fileService.Delete(fileName);
                    }
                }
            }

            return downloadFileSuccessful;
        }

        #endregion HttpFile

        #region Implementation

        /// <summary>
        /// Brings the default headers up to date before each request while holding the static
        /// mutex. It drops conditional headers, adds the Application, OS and Device headers once,
        /// maintains a DateTimeOffset header outside production, and sets Authorization from the
        /// current token. If the mutex is not acquired within _timeout, the headers are left as
        /// they are for that call. There is no await between acquiring and releasing, which a Mutex
        /// requires because only the thread that acquired it may release it.
        /// </summary>
        protected virtual void PopulateClientHeaders()
        {
            if (_mutex.WaitOne(_timeout))
            {
                try
                {
                    if (AppMetaData.Current != null)
                    {
                        var headers = HttpClient.DefaultRequestHeaders;
                        // _GetCachedFileAsync sets If-Modified-Since and If-None-Match for a
                        // single download; clearing them here stops later requests from becoming
                        // conditional ones.
                        if (headers.IfModifiedSince != null)
                        {
                            headers.IfModifiedSince = null;
                        }

                        if (headers.IfNoneMatch != null && headers.IfNoneMatch.Any())
                        {
                            headers.IfNoneMatch.Clear();
                        }

                        // The identity headers are added only when absent, so the values written
                        // on first use stay for the client's lifetime even if AppMetaData changes.
                        if (!headers.Contains("Application"))
                        {
                            headers.Add("Application", AppMetaData.Current.AppName + ", " + AppMetaData.Current.ApplicationVersionForHydra + ", " +
                                                       AppMetaData.Current.ReleaseVersion);
                        }

                        if (!headers.Contains("OS"))
                        {
                            headers.Add("OS", string.Format("{0}, {1}", AppMetaData.Current.OS, AppMetaData.Current.OSVersion));
                        }

                        if (!headers.Contains("Device"))
                        {
                            headers.Add("Device", AppMetaData.Current.Device);
                        }

                        // Outside production the server is told about the app's shifted date; in
                        // production this header is neither added nor removed here.
                        if (AppMetaData.Current?.IsProduction == false)
                        {
                            if (DateTimeHelper.HasOffset)
                            {
                                // Remove existing one and add current
                                var offsetDateTime = (DateTime.Now.Date>DateTimeHelper.CurrentDate?"-":String.Empty) + DateTimeHelper.DateTimeOffset.ToString("d\\:hh\\:mm");
                                // An existing header is replaced only when its first value
                                // differs, so repeated calls with the same offset leave it alone.
                                if (!headers.Contains("DateTimeOffset"))
                                {
                                    headers.Add("DateTimeOffset", offsetDateTime);
                                }
                                else if (!headers.GetValues("DateTimeOffset").FirstOrDefault().Equals(offsetDateTime))
                                {
                                    headers.Remove("DateTimeOffset");
                                    headers.Add("DateTimeOffset", offsetDateTime);
                                }
                            }
                            else
                            {
                                // Remove existing DateTimeOffset if there's any
                                if (headers.Contains("DateTimeOffset"))
                                {
                                    headers.Remove("DateTimeOffset");
                                }
                            }
                        }
                    }

                    // Authorization is overwritten on every call while a token exists; when the
                    // token is null, any earlier Authorization header is kept.
                    if (AuthenticationController.AuthenticationToken != null)
                    {
                        HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthenticationController.AuthenticationToken.Scheme,
                            AuthenticationController.AuthenticationToken.Token);
                    }
                }
                catch (InvalidOperationException e)
                {
                    // The error is logged, the request goes ahead with whatever headers were
                    // already set, and the finally block still releases the mutex.
                    Log.Error(e, "WebServiceClient.PopulateClientHeaders: InvalidOperationException when modifying headers");
                }
                finally
                {
                    _mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// A success, or a 400 when HandleBadRequest is set, reads the body as text. A 204 yields
        /// true converted to TOut; otherwise the JSON is deserialized, falling back to
        /// Convert.ChangeType on the raw text and then to true. For example, a plain-text body "OK"
        /// with TOut string fails JSON parsing and comes back as "OK". Any other status goes to
        /// ProcessResponseFailed, and default(TOut) is returned.
        /// </summary>
        protected virtual async Task<TOut> ProcessResponseContent<TOut>(HttpResponseMessage httpResponse)
        {
            TOut objResponse = default;
            if (httpResponse.IsSuccessStatusCode || (HandleBadRequest && httpResponse.StatusCode == HttpStatusCode.BadRequest))
            {
                var data = await httpResponse.Content.ReadAsStringAsync();
                Log.Verbose($@"WebServiceClient.ProcessResponseContent, uri: {httpResponse.RequestMessage.RequestUri}, method: {httpResponse.RequestMessage.Method.ToString()}");
                if (httpResponse.StatusCode == HttpStatusCode.NoContent)
                {
                    // no content not valid json error, change response into a basic true
                    try
                    {
                        objResponse = (TOut) Convert.ChangeType(true, typeof(TOut));
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, $"WebServiceClient.ProcessResponseContent-NoContent, uri: {httpResponse.RequestMessage.RequestUri}, Exception");
                    }
                }
                else
                {
                    try
                    {
                        // A JsonException falls through to the conversion attempts below; any
                        // other exception is logged and leaves default(TOut).
                        objResponse = JsonConvert.DeserializeObject<TOut>(data);
                    }
                    catch (JsonException e)
                    {
                        Log.Verbose(e, $"WebServiceClient.ProcessResponseContent, uri: {httpResponse.RequestMessage.RequestUri}, JsonException: {e.Message}, dataText: {data}");
                        try
                        {
                            objResponse = (TOut)Convert.ChangeType(data, typeof(TOut));
                        }
                        catch (Exception exception)
                        {
                            Log.Verbose(exception, $"WebServiceClient.ProcessResponseContent, uri: {httpResponse.RequestMessage.RequestUri}, method: {httpResponse.RequestMessage.Method.ToString()}");
                            // convert to a boolean true in case the value is null
                            try
                            {
                                objResponse = (TOut) Convert.ChangeType(true, typeof(TOut));
                            }
                            catch (Exception toBoolException)
                            {
                                Log.Error(toBoolException,
                                    $"WebServiceClient.ProcessResponseContent-NoContent, uri: {httpResponse.RequestMessage.RequestUri}, Exception");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, $"WebServiceClient.ProcessResponseContent - Default Error caught, uri: {httpResponse.RequestMessage.RequestUri}, httpResponse.StatusCode: {httpResponse.StatusCode}, Exception");
                    }
                }
            }
            else
            {
                await ProcessResponseFailed(httpResponse);
            }

            return objResponse;
        }

        /// <summary>
        /// Dispatches failed statuses. 301 and 302 start re-authentication, 404 is only logged, and
        /// 401 clears the token and re-authenticates. A 500 takes its message from the body, and
        /// any other status shows its reason phrase. Only the 500 and default branches reach
        /// ProcessResponseErrors, so the other branches show no dialog and leave shouldRetryRequest
        /// as it was.
        /// </summary>
        protected async Task ProcessResponseFailed(HttpResponseMessage httpResponse)
        {
            switch (httpResponse.StatusCode)
            {
                case HttpStatusCode.Moved:
                case HttpStatusCode.Found:
                    await ProcessResponseRedirect();
                    break;
                case HttpStatusCode.NotFound:
                    await ProcessResponseNotFound();
                    break;
                case HttpStatusCode.Unauthorized:
                    await ProcessResponseUnauthorisedAccess();
                    break;
                case HttpStatusCode.InternalServerError:
                    string clientMessage = "The backend server is currently not available. Please try again later.";
                    Continuation _continuation = null;
                    // The body is read before parsing; when it is blank or not JSON, the generic
                    // unavailable message is shown.
                    string contentData = await httpResponse.Content.ReadAsStringAsync();
                    try
                    {
                        if (!String.IsNullOrWhiteSpace(contentData) && Utilities.IsJson(contentData))
                        {
                            var json = JObject.Parse(contentData) as JObject;
                            if (json != null)
                            {
                                // Properties are scanned in order. ExceptionMessage sets the
                                // message, and a matching ExceptionType chooses the final message
                                // and stops the scan.
                                foreach (var property in json.Properties())
                                {
                                    if (property.Name.Equals("ExceptionMessage"))
                                    {
                                        clientMessage = property.Value.ToString();
                                    }

                                    if (property.Name.Equals("ExceptionType"))
                                    {
                                        var propertyValue = property.Value.ToString();
                                        // For these validation types, and for aggregate exceptions
                                        // below, the server's ExceptionMessage is shown as it is.
                                        // It becomes null when absent, and ProcessResponseErrors
                                        // then uses its generic text.
                                        if (propertyValue.Equals("Employment.Web.Hydra.Infrastructure.Exceptions.ValidationException") || propertyValue.Equals("Employment.Web.Hydra.Infrastructure.Exceptions.EmployerValidationException"))
                                        {
                                            clientMessage = json.Properties().FirstOrDefault(a => a.Name.Equals("ExceptionMessage"))?.Value.ToString();
                                            break;
                                        }

                                        // A presentable exception carries JSON in its
                                        // ExceptionMessage, and the messages of its errors are
                                        // joined with ", ". For example, errors "Name missing" and
                                        // "Date invalid" give "Name missing, Date invalid". If the
                                        // message is not JSON or deserializes to null, the scan
                                        // stops with whatever message was set so far.
                                        if (propertyValue.Equals("Employment.Web.Hydra.Infrastructure.Exceptions.PresentableException"))
                                        {
                                            var exceptionMessage = json.Properties().FirstOrDefault(a => a.Name.Equals("ExceptionMessage")).Value.ToString();
                                            if (!Utilities.IsJson(exceptionMessage)) break;

                                            var availableException = JsonConvert.DeserializeObject<PresentableException>(exceptionMessage);
                                            if (availableException == null) break;

                                            var errors = availableException.Errors?.Select(e => e.Message) ?? new List<string>();

                                            clientMessage = string.Join(", ", errors);

                                            // Publishes the exception through MessagingCenter to
                                            // subscribers of "PresentableExceptionReceived" before
                                            // the dialog is shown.
                                            MessagingCenter.Send("GenericStringSource", "PresentableExceptionReceived", availableException);
                                            // Start authentication if exists
                                            if (ServiceFactory.Resolve<ISingleSignOnService>().IsSingleSignOnAvailable && availableException.Continuation != null)
                                            {
                                                // A continuation is kept only when single sign-on is
                                                // available; its Title is then passed to the error
                                                // dialog.
                                                _continuation = availableException.Continuation;
                                            }
                                            break;
                                        }

                                        if (propertyValue.Equals("System.AggregateException"))
                                        {
                                            clientMessage = json.Properties().FirstOrDefault(a => a.Name.Equals("ExceptionMessage"))?.Value.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Parse failures are logged, and the message found so far is still shown.
                        Log.Error(e, $"WebServiceClient.ProcessResponseFailed: Json Parsing error Url:{httpResponse.RequestMessage.RequestUri}");
                    }
                    await ProcessResponseErrors(clientMessage, _continuation);
                    break;
                default:
                    // Other statuses show the HTTP reason phrase; an empty one falls back to the
                    // generic text.
                    await ProcessResponseErrors(httpResponse.ReasonPhrase);
                    break;
            }
        }

        /// <summary>
        /// Called from every cancellation catch. It rethrows when the token is cancelled, so
        /// cancellation by the caller escapes the retry loops; otherwise it returns and the loop
        /// counts the attempt.
        /// </summary>
        protected virtual void ProcessResponseCancel(CancellationToken ct)
        {
            Log.Verbose($"WebServiceClient.ProcessResponseCancel: CancellationRequested:{ct.IsCancellationRequested}");
            if (ct.IsCancellationRequested)
            {
                ct.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// A redirect triggers re-authentication only if the user was authenticated. The awaited
        /// completed task finishes immediately.
        /// </summary>
        protected virtual async Task ProcessResponseRedirect()
        {
            Log.Verbose("WebServiceClient.ProcessResponseRedirect: Recieved 302 or 301 response");
            await Task.FromResult<object>(null);
            if (AuthenticationController.IsAuthenticated)
            {
                await AuthenticateUserAsync();
            }
        }

        /// <summary>
        /// Re-authenticates only when the user was authenticated; otherwise the 401 passes silently
        /// and the caller receives default(TOut).
        /// </summary>
        protected virtual async Task ProcessResponseUnauthorisedAccess()
        {
            Log.Verbose("WebServiceClient.ProcessResponseUnauthorisedAccess: Recieved 401 response");
            await Task.FromResult<object>(null);

            if (AuthenticationController.IsAuthenticated)
            {
                // The API won't let us know the scheme we should obtain a new token with, so let's clear any
                // we have an let the API ask for it.
                AuthenticationController.ClearAuthenticationToken();
                await AuthenticateUserAsync();
            }
        }

        /// <summary>
        /// The 404 is only logged; the caller receives default(TOut) and no dialog.
        /// </summary>
        protected virtual async Task ProcessResponseNotFound()
        {
            Log.Verbose("WebServiceClient.ProcessResponseNotFound: Recieved 404 response");
            await Task.FromResult<object>(null);
        }

        /// <summary>
        /// Forwards with no continuation.
        /// </summary>
        protected virtual async Task ProcessResponseErrors(string errorMessage)
        {
            await ProcessResponseErrors(errorMessage, null);
        }

        /// <summary>
        /// Shows a dialog only when a view is present and ShowErrorMsg is set, then always clears
        /// shouldRetryRequest. An empty message is replaced by the generic text, and semicolons
        /// become line breaks, so "Name required;Date invalid" shows on two lines. With a
        /// continuation, a handler starts it through INavigationService when the dialog result is
        /// true. Exceptions thrown while showing the dialogs are logged and swallowed.
        /// </summary>
        protected virtual async Task ProcessResponseErrors(string errorMessage, Continuation continuation)
        {
            if (view != null && ShowErrorMsg)
            {
                try
                {
                    string _msg = errorMessage;
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        Log.Verbose(
                            "WebServiceClient.ProcessResponseErrors: Recieved 500 or higher response, an error was encountered communicating with the server. no httpResponse.ReasonPhrase present");
                        _msg = "Something is not quite right. Please try again later or use mobile-friendly jobsportal.example.";
                    }
                    else
                    {
                        Log.Verbose($@"WebServiceClient.ProcessResponseErrors: Recieved 500 or higher response, errorMessage:{errorMessage}");
                        _msg = errorMessage.Replace(";", Environment.NewLine);
                    }

                    if (continuation != null)
                    {
                        EventHandler<bool> processAlertMessageDialogCompletedEvent = async (s, result) =>
                        {
                            if (result)
                            {
                                ServiceFactory.Resolve<INavigationService>().StartContinuation(continuation);
                            }
                        };

                        messageService.AlertMessageDialogCompleted += processAlertMessageDialogCompletedEvent;

                        await messageService.DisplayAlertMessageDialogForResult(
                        "Error", _msg, continuation.Title, "OK", true);

                        // Detached after the awaited dialog so that later dialogs do not start
                        // this continuation.
                        messageService.AlertMessageDialogCompleted -= processAlertMessageDialogCompletedEvent;
                    }
                    else
                    {
                        await messageService.DisplayAlertMessageDialogForResult("Error", _msg, string.Empty, "OK", false);
                    }
                }
                catch
                {
                    Log.Verbose("WebServiceClient.ProcessResponseErrors: Error encountered showing Error Dialogs");
                }
            }
            shouldRetryRequest = false;
        }
        /// <summary>
        /// Serializes with Newtonsoft's BsonWriter. The writer is disposed before ToArray so the
        /// document is fully written to the stream.
        /// </summary>
        private static byte[] SerializeBson<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BsonWriter(ms))
                {
                    var serialiser = new JsonSerializer();
                    serialiser.Serialize(writer, obj);
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// When T is primitive, the value is read as the first element of a root array using
        /// ReadRootValueAsArray, and an empty or non-array result gives default(T). Other types are
        /// deserialized directly. Only exact matches in IsPrimitiveType count as primitive, so int?
        /// takes the object path.
        /// </summary>
        private static T DeserializeBson<T>(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            using (var reader = new BsonReader(ms))
            {
                if (IsPrimitiveType(typeof(T)))
                {
                    // result of serialising a primitive type object is a JArray so this property must be set to true
                    reader.ReadRootValueAsArray = true;

                    var array = new JsonSerializer().Deserialize(reader) as JArray;
                    if (array != null && array.Count > 0)
                    {
                        return array.First.Value<T>();
                    }
                }
                else
                {
                    return new JsonSerializer().Deserialize<T>(reader);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Matches exact types only; nullable forms and enums are not in the list.
        /// </summary>
        private static bool IsPrimitiveType(Type type)
        {
            var primitiveTypes = new[]
            {
                typeof (string), typeof (decimal), typeof (DateTime), typeof (DateTimeOffset), typeof (TimeSpan), typeof (Guid),
                typeof (bool), typeof (byte), typeof (sbyte), typeof (short), typeof (ushort), typeof (int), typeof (uint),
                typeof (long), typeof (ulong), typeof (IntPtr), typeof (UIntPtr), typeof (char), typeof (double), typeof (float)
            };

            return primitiveTypes.Contains(type);
        }

        /// <summary>
        /// Tries this instance's client first. Null comes back only when _GetCachedFileAsync hit a
        /// file-access error. In that case, if the client was the platform one and a fallback
        /// exists, the download is tried once more with the fallback.
        /// </summary>
        private async Task<DownloadFile> GetCachedFileAsync(string fileName, string requestUri, CancellationTokenSource cts, Progress<IProgressStatus> progressReporter)
        {
            var downloadFile = await _GetCachedFileAsync(HttpClient, fileName, requestUri, cts, progressReporter);
            if (downloadFile == null && HttpClient == PlatformProvidedClient && FallbackHttpClient != null)
            {
                downloadFile = await _GetCachedFileAsync(FallbackHttpClient, fileName, requestUri, cts, progressReporter);
            }

            return downloadFile;
        }

        /// <summary>
        /// Looks up the cached record. When the local file still exists, it adds If-None-Match and
        /// If-Modified-Since so the server can answer 304. With data mocking the cached record is
        /// returned without a request, and in offline mode the record is returned as it is. On
        /// success the body is streamed to disk, the ETag and Last-Modified values are stored, and
        /// the record is saved. A 304 keeps the cached record.
        /// </summary>
        private async Task<DownloadFile> _GetCachedFileAsync(HttpClient client, string fileName, string requestUri, CancellationTokenSource cts, Progress<IProgressStatus> progressReporter)
        {
            var downloadFile = DownloadFileCache.Get<DownloadFile>(fileName);

            if (downloadFile != null)
            {
                downloadFile.Exists = fileService.Exists(downloadFile.FullFileName);

                if (downloadFile.Exists)
                {
                    if (AppMetaData.Current.IsDataMocking)
                    {
                        return downloadFile;
                    }

                    if (!string.IsNullOrEmpty(downloadFile.ETag))
                    {
                        // These go on the given client's default headers; PopulateClientHeaders
                        // removes them from the instance's client before its next request.
                        client.DefaultRequestHeaders.IfNoneMatch.Add(new EntityTagHeaderValue(downloadFile.ETag));
                    }

                    if (!DateTimeHelper.IsNullOrEmpty(downloadFile.FileStorageTimeStamp))
                    {
                        client.DefaultRequestHeaders.IfModifiedSince = downloadFile.FileStorageTimeStamp.ToUniversalTime();
                    }
                }
            }
            else
            {
                // A file with no cached record gets a new record with only its name set.
                downloadFile = new DownloadFile
                {
                    FileName = fileName
                };
            }

            // Offline mode never touches the network and returns the cached record or the new one.
            if (Settings.Offline)
            {
                return downloadFile;
            }

            try
            {
                Log.Verbose("WebServiceClient.GetCachedFileAsync - Downloading file " + requestUri);
                // ResponseHeadersRead returns as soon as the headers arrive, so DownloadFile
                // streams the body instead of buffering all of it.
                var httpResponse = await client.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead, cts.Token);

                if (httpResponse.IsSuccessStatusCode)
                {
                    try
                    {
                        var httpContent = httpResponse.Content;
                        downloadFile.SetContentType(httpContent.Headers.ContentType.MediaType);

                        // A failed or empty download leaves Exists false, but the record is still
                        // saved to the cache below.
                        downloadFile.Exists = await DownloadFile(cts.Token, downloadFile.FullFileName, httpContent, 0, progressReporter);

                        if (downloadFile.Exists && (httpContent.Headers.LastModified != null || httpResponse.Headers.ETag != null))
                        {
                            if (httpResponse.Headers.ETag != null)
                            {
                                downloadFile.ETag = httpResponse.Headers.ETag.Tag;
                            }

                            if (httpContent.Headers.LastModified is DateTimeOffset lastModified)
                            {
                                // Stored as local time; it is converted back to UTC for
                                // If-Modified-Since on the next download.
                                downloadFile.FileStorageTimeStamp = lastModified.LocalDateTime;
                            }
                        }

                        // This will rename the downloaded file from its temporary name to the extension-aware name
                        if (!string.IsNullOrWhiteSpace(downloadFile.FileExtension))
                            fileService.Rename(downloadFile.FileName, downloadFile.FullFileName);

                        DownloadFileCache.Save(downloadFile);
                    }
                    catch (Exception e)
                    {
                        // Any failure while writing or recording the file returns null, which
                        // GetCachedFileAsync treats as the cue to try the fallback client.
                        Log.Error(e.Message, "WebServiceClient.GetCachedFileAsync file access error");
                        return null;
                    }
                }
                else if (httpResponse.StatusCode == HttpStatusCode.NotModified && downloadFile == null)
                {
                    await ProcessResponseFailed(httpResponse);
                }
                else if(httpResponse.StatusCode != HttpStatusCode.NotModified)
                {
                    // A 304 is not treated as an error; the cached record, already marked as
                    // existing, is returned.
                    await ProcessResponseFailed(httpResponse);
                }
            }
            catch (InvalidOperationException e)
            {
                // An InvalidOperationException from the request is tracked together with the URL.
                // The network error dialog depends only on ShowErrorMsg, not on whether a view is
                // present.
                trackService.TrackEvent("WebServiceClient GetCachedFileAsync", new Dictionary<string, string> { { "action", e.Message }, { "url", requestUri } });
                if (ShowErrorMsg)
                {
                    await messageService.DisplayAlertMessageDialogForResult(
                    "Network Error", "Something is not quite right. Please try again later or use mobile-friendly jobsportal.example.", string.Empty,
                        "OK", false);
                }
            }
            return downloadFile;
        }

        /// <summary>
        /// Allows an attempt when the token is not cancelled and either no view is showing or the
        /// connectivity service reports the back end available. Without a view, the availability
        /// check is skipped.
        /// </summary>
        private async Task<bool> ShouldRetryRequest(CancellationToken cancellationToken)
        {
            var retry = !cancellationToken.IsCancellationRequested && (view == null || await connectivityService.IsBackEndAvailable(false));
            return retry;
        }

        /// <summary>
        /// Builds a browser-style User-Agent from the OS. The Android string includes the OS
        /// version, iOS uses a fixed string, and other systems include both the OS name and
        /// version. Only GetFileAndReturnMetadataAsync adds it.
        /// </summary>
        private string GetUserAgent()
        {
            string userAgent;
            switch (AppMetaData.Current.OS)
            {
                case ClientOperatingSystem.Android:
                    userAgent = String.Format("Mozilla/5.0 (Linux; Android {0}; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 " + "Chrome/43.0.2357.65 Mobile Safari/537.36", AppMetaData.Current.OSVersion);
                    break;

                case ClientOperatingSystem.iOS:
                    userAgent = "Mozilla/5.0 (iPhone; U; CPU like Mac OS X; en) AppleWebKit/420+ (KHTML, like Gecko) Version/3.0 Mobile/1A543 Safari/419.3";
                    break;

                default:
                    userAgent = "Mozilla/5.0 (" + AppMetaData.Current.OS.ToString() + ", " + AppMetaData.Current.OSVersion + ") AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/43.0.2357.65 Mobile Safari/537.36";
                    break;
            }

            return userAgent;
        }

        /// <summary>
        /// Runs only when the top view can authenticate; shouldRetryRequest then records whether
        /// the user ended up authenticated.
        /// </summary>
        private async Task AuthenticateUserAsync()
        {
            if (authenticatedView != null)
            {
                await AuthenticationController.StartUserAuthenticationAsync(authenticatedView);
                shouldRetryRequest = AuthenticationController.IsAuthenticated;
            }
        }

        #endregion Implementation
    }
}
