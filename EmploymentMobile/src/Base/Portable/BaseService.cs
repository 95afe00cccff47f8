/*
 * Gives derived services thin async wrappers over the web service client for GET, PUT, POST,
 * DELETE, BSON POST and file downloads, each prefixing the relative uri with the client's base
 * service address. It also offers a read-through cache helper that runs a fetch only when the key
 * is absent. The client, cache provider and ADW service are resolved from the service factory on
 * each access rather than held.
 */
using System;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.Base.Portable
{
    public class BaseService
    {
        protected IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();
        protected ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();

        protected IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();

        public async Task<TOut> Get<TOut>(string uri)
        {
            // The uri is appended by plain concatenation, so it must carry any separator the base
            // address lacks.
            var result = await _webServiceClient.GetAsync<TOut>(_webServiceClient.BaseServiceUriString + uri);
            return result;
        }
        public async Task<TOut> Put<TIn, TOut>(string uri, TIn content)
        {
            var result = await _webServiceClient.PutAsync<TIn, TOut>(_webServiceClient.BaseServiceUriString + uri, content);
            return result;
        }
        public async Task<TOut> Post<TIn, TOut>(string uri, TIn content)
        {
            var result =
                await _webServiceClient.PostAsync<TIn, TOut>(_webServiceClient.BaseServiceUriString + uri, content);
            return result;
        }

        public async Task<TOut> Delete<TOut>(string uri)
        {
            var result = await _webServiceClient.DeleteAsync<TOut>(_webServiceClient.BaseServiceUriString + uri);
            return result;
        }

        public async Task<TOut> PostBson<TIn, TOut>(string uri, TIn content)
        {
            var result =
                await _webServiceClient.PostBsonAsync<TIn, TOut>(_webServiceClient.BaseServiceUriString + uri, content);
            return result;
        }

        public async Task<DownloadFile> GetFileAndMetaData(string fileName, string uri)
        {
            var result = await _webServiceClient.GetFileAndReturnMetadataAsync(fileName, _webServiceClient.BaseServiceUriString + uri);
            return result;
        }

        /// <summary>
        /// On a miss the fetch runs and its result is cached with the given expiry and
        /// classification; the value returned is then always read back from the cache, on a hit or
        /// a miss.
        /// </summary>
        protected async Task<T> GetFromCacheOrWebService<T>(string key, CacheClassification classification, TimeSpan? expiry, Func<Task<T>> task)
        {
            if (!_cacheProvider.IsCached(key, classification))
            {
                T t = await task();
                _cacheProvider.Set<T>(key, t, expiry, classification);
            }
            return _cacheProvider.Get<T>(key, classification);
        }
    }
}
