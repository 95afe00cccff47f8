using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Contract for every HTTP call the apps make; each verb comes in string and Uri forms, with
    /// and without a CancellationToken, so implementations must keep all overloads behaving alike.
    /// </summary>
    public interface IWebServiceClient
    {
        /// <summary>
        /// Handle Bad Request at the generic handler
        /// </summary>
        bool HandleBadRequest { get; set; }

        /// <summary>
        /// Option to hide generic error messages in the event of a failed web API call
        /// </summary>
        bool ShowErrorMsg { get; set; }

        /// <summary>
        /// Determines whether null value inputs should be included in POST requests
        /// </summary>
        bool DisableNullInputValues { get; set; }

        /// <summary>
        /// Takes the value of the property "ApiBaseUrl" from the platform-specific version 
        /// of IApplication.cs and returns it as a string.   
        /// </summary>
        string BaseServiceUriString { get; }

        /// <summary>
        /// Builds on the base url provided above with a suffix targetting the file metadata 
        /// store, e.g. "storage/metadata/read/byuid/".
        /// </summary>
        string BaseFileStorageUri { get; }

        /// <summary>
        /// Settable so a caller can swap in its own HttpClient; anything set here is used by every
        /// overload below.
        /// </summary>
        HttpClient HttpClient { get; set; }

        Task<TOut> DeleteAsync<TOut>(string requestUri);
        Task<TOut> DeleteAsync<TOut>(string requestUri, CancellationToken cancellationToken);
        Task<TOut> DeleteAsync<TOut>(Uri requestUri);
        Task<TOut> DeleteAsync<TOut>(Uri requestUri, CancellationToken cancellationToken);

        /// <summary>
        /// GET with a typed input, which has to travel outside a request body, unlike the POST and
        /// PUT forms.
        /// </summary>
        Task<TOut> GetAsync<TIn, TOut>(string requestUri, TIn content);
        Task<TOut> GetAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken);
        Task<TOut> GetAsync<TIn, TOut>(Uri requestUri, TIn content);
        Task<TOut> GetAsync<TIn, TOut>(Uri requestUri, TIn content, CancellationToken cancellationToken);

        Task<TOut> GetAsync<TOut>(string requestUri);
        Task<TOut> GetAsync<TOut>(string requestUri, CancellationToken cancellationToken);
        Task<TOut> GetAsync<TOut>(Uri requestUri);
        Task<TOut> GetAsync<TOut>(Uri requestUri, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the file together with its metadata as a DownloadFile rather than a deserialised
        /// TOut.
        /// </summary>
        Task<DownloadFile> GetFileAndReturnMetadataAsync(string fileName, string requestUri);

        /// <summary>
        /// Only three PATCH overloads exist, so a Uri with a cancellation token has no PATCH form.
        /// </summary>
        Task<TOut> PatchAsync<TOut>(string requestUri, HttpContent content);
        Task<TOut> PatchAsync<TOut>(string requestUri, HttpContent content, CancellationToken cancellationToken);
        Task<TOut> PatchAsync<TOut>(Uri requestUri, HttpContent content);

        Task<TOut> PostAsync<TIn, TOut>(string requestUri, TIn content);
        Task<TOut> PostAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken);
        Task<TOut> PostAsync<TIn, TOut>(Uri requestUri, TIn content);
        Task<TOut> PostAsync<TIn, TOut>(Uri requestUri, TIn content, CancellationToken cancellationToken);

        /// <summary>
        /// Takes prebuilt HttpContent, so DisableNullInputValues applies only to the typed TIn
        /// overloads that build their own body.
        /// </summary>
        Task<TOut> PostAsync<TOut>(string requestUri, HttpContent content);
        Task<TOut> PostAsync<TOut>(string requestUri, HttpContent content, CancellationToken cancellationToken);
        Task<TOut> PostAsync<TOut>(Uri requestUri, HttpContent content);
        Task<TOut> PostAsync<TOut>(Uri requestUri, HttpContent content, CancellationToken cancellationToken);

        Task<TOut> PutAsync<TIn, TOut>(string requestUri, TIn content);
        Task<TOut> PutAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken);
        Task<TOut> PutAsync<TIn, TOut>(Uri requestUri, TIn content);
        Task<TOut> PutAsync<TIn, TOut>(Uri requestUri, TIn content, CancellationToken cancellationToken);

        /// <summary>
        /// BSON body instead of JSON; there are no Uri overloads for this form.
        /// </summary>
        Task<TOut> PostBsonAsync<TIn, TOut>(string requestUri, TIn content);
        Task<TOut> PostBsonAsync<TIn, TOut>(string requestUri, TIn content, CancellationToken cancellationToken);
    }
}
