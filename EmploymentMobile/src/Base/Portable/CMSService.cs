/*
 * Fetches lists, pages, feature switches and media from the server's cms endpoints by key and
 * keeps them in the cache provider, with media bytes written to device files named by an MD5 hash
 * of the key. The list, page and feature getters share one pattern: take the shared lock, check
 * the cache, fetch on a miss, check again before Set, release the lock, then read the cache. Media
 * goes through metadata first. GetPublishedMedia asks GetMediaItemMetadata, which fills one bulk
 * metadata entry on a miss, and the file on disk is reused unless the metadata's UpdatedOn is
 * newer. ClearCache empties all five CMS classifications under the same lock.
 */
using Employment.Mobile.Base.Portable.Encryption;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.CMS;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;
using Employment.Mobile.SystemPortable.Services.Interface;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Caches content-service lists, pages, feature switches and media metadata for twelve hours,
    /// and media bytes as files on the device. One static lock serialises every instance's cache
    /// fill, so only one fetch runs at a time.
    /// </summary>
    public class CMSService : ICMSService, IClearable
    {
        /// <summary>
        /// Because the lock is static with a count of 1, it is shared by every CMSService instance.
        /// SemaphoreSlim is not re-entrant, so a method that holds it must not call another method
        /// here that waits on it.
        /// </summary>
        static readonly SemaphoreSlim _cacheLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Key under which the whole metadata collection is stored as a single cache entry, not one
        /// entry per item.
        /// </summary>
        readonly string _mediaMetaDataCacheKey = "MediaItemsMetadata";
        /// <summary>
        /// Milliseconds to wait for the lock. When it runs out, the getters return null or false
        /// instead of throwing, so callers must handle a missing result.
        /// </summary>
        readonly int _timeout = 15000;
        /// <summary>
        /// These three dependencies are resolved from ServiceFactory on every access and are not
        /// stored, so the static lock is the only state that instances share.
        /// </summary>
        IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();
        ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        FileService _fileService => ServiceFactory.Resolve<FileService>();

        public void ClearCache()
        {
            // If the lock is not acquired within the timeout, nothing is cleared and the call
            // returns silently.
            if (_cacheLock.Wait(_timeout))
            {
                // Logs counts for four classifications, while the calls below also clear the media
                // metadata entry.
                Log.Verbose($"FileController.ClearCache: Clearing the cache of {_cacheProvider.Count(CacheClassification.CMSLists)} list items, {_cacheProvider.Count(CacheClassification.CMSPages)} pages, {_cacheProvider.Count(CacheClassification.CMSMedia)} media, {_cacheProvider.Count(CacheClassification.CMSFeatures)} features CMS Items");

                _cacheProvider.ClearCache(CacheClassification.CMSFeatures);
                _cacheProvider.ClearCache(CacheClassification.CMSLists);
                _cacheProvider.ClearCache(CacheClassification.CMSMedia);
                _cacheProvider.ClearCache(CacheClassification.CMSPages);
                _cacheProvider.ClearCache(CacheClassification.CMSMediaMetadata);
                _cacheLock.Release();
            }
        }

        public async Task<List<PublishedListItem>> GetPublishedList(string uniqueKey)
        {
            if (await _cacheLock.WaitAsync(_timeout))
            {
                try
                {
                    // The check runs inside the lock, so a caller that waited on another caller's
                    // fetch of the same key finds it cached and skips the request.
                    if (!_cacheProvider.IsCached(uniqueKey, CacheClassification.CMSLists))
                    {
                        var uri = $"{_webServiceClient.BaseServiceUriString}cms/GetPublishedList/?uniqueKey={uniqueKey}";

                        // This await runs while the lock is held, so every other cache fill waits for
                        // this request or gives up after the timeout.
                        var publishedList = await _webServiceClient.GetAsync<List<PublishedListItem>>(uri);

                        // This check runs again after the request. If the key became cached in the
                        // meantime, the fresh result is discarded, the existing entry is kept and
                        // an error is logged, instead of calling Set on a key that is already
                        // present.
                        if (!_cacheProvider.IsCached(uniqueKey, CacheClassification.CMSLists))
                        {
                            _cacheProvider.Set(uniqueKey, publishedList, _cacheProvider.TwelveHours, CacheClassification.CMSLists);
                        }
                        else
                        {
                            Log.Error(new Exception($"Timeout duration {_timeout}ms exceeded while fetching {uri}, Duplicate Key exception averted, increase timeout duration."), $"{nameof(CMSService)}.{nameof(GetPublishedList)}: Timeout duration {_timeout}ms to low not enough when fetching {uri}");
                        }
                    }
                }
                finally
                {
                    _cacheLock.Release();
                }
                // The cached value is read after the lock is released. If the fetch returned
                // null, null is what gets cached and returned.
                return _cacheProvider.Get<List<PublishedListItem>>(uniqueKey, CacheClassification.CMSLists);
            }

            return null;
        }

        /// <summary>
        /// Returns the Value of the first item whose Code matches exactly (ordinal,
        /// case-sensitive). If the list is null (lock timeout), has no match, or the match has a
        /// null or empty Value, defaultValue is returned. For example, code "abc" against an item
        /// coded "ABC" gives defaultValue.
        /// </summary>
        public async Task<string> GetValueFromPublishedListWithOverride(string uniqueKey, string code, string defaultValue = "")
        {
            var publishedList = await GetPublishedList(uniqueKey);
            var publishedListItem = publishedList?.FirstOrDefault(a => a.Code.Equals(code));

            return string.IsNullOrEmpty(publishedListItem?.Value) ? defaultValue : publishedListItem.Value;
        }

        public async Task<PublishedPage> GetPublishedPage(string uniqueKey)
        {
            if (await _cacheLock.WaitAsync(_timeout))
            {
                try
                {
                    // Same lock, check, fetch and re-check sequence as GetPublishedList, applied
                    // to the pages classification.
                    if (!_cacheProvider.IsCached(uniqueKey, CacheClassification.CMSPages))
                    {
                        var uri = $"{_webServiceClient.BaseServiceUriString}cms/GetPublishedPage/?uniqueKey={uniqueKey}";

                        var publishedPage = await _webServiceClient.GetAsync<PublishedPage>(uri);

                        if (!_cacheProvider.IsCached(uniqueKey, CacheClassification.CMSPages))
                        {
                            _cacheProvider.Set(uniqueKey, publishedPage, _cacheProvider.TwelveHours, CacheClassification.CMSPages);
                        }
                        else
                        {
                            Log.Error(new Exception($"Timeout duration {_timeout}ms exceeded while fetching {uri}, Duplicate Key exception averted, increase timeout duration."), $"{nameof(CMSService)}.{nameof(GetPublishedPage)}: Timeout duration {_timeout}ms to low not enough when fetching {uri}");
                        }
                    }
                }
                finally
                {
                    _cacheLock.Release();
                }

                return _cacheProvider.Get<PublishedPage>(uniqueKey, CacheClassification.CMSPages);
            }

            return null;
        }

        /// <summary>
        /// The key's MD5 hash is used as the file name, followed by the key's extension. A key such
        /// as "media/logo.png" becomes "&lt;hash&gt;.png", and a key with no extension becomes the
        /// hash alone. The same key always maps to the same file.
        /// </summary>
        public string GetMediaFileName(string uniqueKey)
        {
            return $"{Md5Hasher.CreateMd5Hash(uniqueKey)}{System.IO.Path.GetExtension(uniqueKey)}";
        }

        /// <summary>
        /// The device file is served when the metadata has no UpdatedOn, or when the file's
        /// modified time is at least UpdatedOn. Otherwise the media is downloaded again under the
        /// lock.
        /// </summary>
        public async Task<PublishedMedia> GetPublishedMedia(string uniqueKey)
        {
            var appFileName = GetMediaFileName(uniqueKey);
            // Metadata is looked up before this method takes the lock, because the lookup may
            // itself wait on the lock through GetAllMediaItemsMetadataFromServer. A null result
            // skips the device file and goes straight to a download.
            var mediaMetaData = await GetMediaItemMetadata(uniqueKey);

            if (mediaMetaData != null)
            {
                // Reads the device file's modified time. This is the value SetModified stores
                // after a download below, so it matches the server's UpdatedOn.
                var deviceCachedLastModifiedDate = _fileService.GetModified(appFileName);
                
                if (mediaMetaData.UpdatedOn == null || (DateTimeHelper.IsNullOrEmpty(deviceCachedLastModifiedDate) == false && mediaMetaData.UpdatedOn <= deviceCachedLastModifiedDate))
                {
                    var content = _fileService.GetFileAsBytes(appFileName);
                    
                    // A missing or unreadable device file gives null content, so control falls
                    // through to a fresh download.
                    if (content != null)
                    {
                        var fileLocation = _fileService.GetFullFilePath(appFileName);

                        // Only for the Jobseeker app on iOS, the location is replaced with an
                        // https URL built from JobActiveUrl plus the key, instead of the local
                        // path. The bytes are still read from the device.
                        if (AppMetaData.Current?.AppName?.Equals("Jobseeker") == true && DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            fileLocation = $"https://{AppMetaData.Current.JobActiveUrl}{uniqueKey}";
                        }

                        return new PublishedMedia
                        {
                            Content = content,
                            ContentLength = content.Length,
                            Url = uniqueKey,
                            UpdatedOn = mediaMetaData.UpdatedOn,
                            MimeType = mediaMetaData.MimeType,
                            Name = mediaMetaData.Name,
                            UniqueFileNameOnDevice = fileLocation
                        };
                    }
                }                        
            }

            // Only this fallback download takes the lock. The cached-file path above runs without
            // it.
            if (await _cacheLock.WaitAsync(_timeout))
            {
                try
                {
                    var responseUri = $"{_webServiceClient.BaseServiceUriString}cms/GetPublishedMedia/?uniqueKey={uniqueKey}";
                    var publishedMedia = await _webServiceClient.GetAsync<PublishedMedia>(responseUri);

                    // The server response is saved to disk only when it carries content. A
                    // response with null content is still returned, but without a device path.
                    if (publishedMedia?.Content != null)
                    {
                        _fileService.SaveFileFromBytes(appFileName, publishedMedia.Content);

                        // The file's modified time is stamped only when the metadata had an
                        // UpdatedOn. When UpdatedOn is null, the cached-file check above serves
                        // the file regardless of its modified time.
                        if (mediaMetaData?.UpdatedOn != null)
                        {
                            _fileService.SetModified(appFileName, (DateTime)publishedMedia.UpdatedOn);
                        }
                        
                        publishedMedia.UniqueFileNameOnDevice = _fileService.GetFullFilePath(appFileName);
                    }

                    return publishedMedia;
                }
                finally
                {
                    _cacheLock.Release();
                }
            }

            return null;
        }

        /// <summary>
        /// Url matching is exact and case-sensitive. When the cache already holds the collection,
        /// this method reads it without taking the lock.
        /// </summary>
        public async Task<MediaItemMetadata> GetMediaItemMetadata(string uniqueKey)
        {
            // An empty metadata cache triggers one bulk fetch, and the item is taken from its
            // result. If the fetch cannot populate the cache (lock timeout, or a null result
            // that leaves IsCached false), null is returned.
            if (!_cacheProvider.IsCached(_mediaMetaDataCacheKey, CacheClassification.CMSMediaMetadata))
            {
                var allMetadata = await GetAllMediaItemsMetadataFromServer();
                return allMetadata?.FirstOrDefault(a => a.Url.Equals(uniqueKey));
            }

            return _cacheProvider.Get<IEnumerable<MediaItemMetadata>>(_mediaMetaDataCacheKey, CacheClassification.CMSMediaMetadata)?.FirstOrDefault(a => a.Url.Equals(uniqueKey));
        }

        public async Task<bool> IsFeatureEnabled(string uniqueKey)
        {
            if (await _cacheLock.WaitAsync(_timeout))
            {
                try
                {
                    // Same lock, check, fetch and re-check sequence as GetPublishedList, applied
                    // to the features classification with a bool value.
                    if (!_cacheProvider.IsCached(uniqueKey, CacheClassification.CMSFeatures))
                    {
                        var uri = $"{_webServiceClient.BaseServiceUriString}cms/IsFeatureEnabled/?uniqueKey={uniqueKey}";

                        var featureEnabled = await _webServiceClient.GetAsync<bool>(uri);

                        if (!_cacheProvider.IsCached(uniqueKey, CacheClassification.CMSFeatures))
                        {
                            _cacheProvider.Set(uniqueKey, featureEnabled, _cacheProvider.TwelveHours, CacheClassification.CMSFeatures);
                        }
                        else
                        {
                            Log.Error(new Exception($"Timeout duration {_timeout}ms exceeded while fetching {uri}, Duplicate Key exception averted, increase timeout duration."), $"{nameof(CMSService)}.CachedFeatures: Timeout duration {_timeout}ms to low not enough when fetching {uri}");
                        }                    
                    }
                }
                finally
                {
                    _cacheLock.Release();
                }

                return _cacheProvider.Get<bool>(uniqueKey, CacheClassification.CMSFeatures);
            }

            // A lock timeout reads as "feature disabled".
            return false;
        }

        /// <summary>
        /// Fetches metadata for every media item in one request and caches the whole collection
        /// under one key. It returns null if the lock is not acquired.
        /// </summary>
        async Task<IEnumerable<MediaItemMetadata>> GetAllMediaItemsMetadataFromServer()
        {
            if (await _cacheLock.WaitAsync(_timeout))
            {
                try
                {
                    // This check repeats the one GetMediaItemMetadata made outside the lock,
                    // because another caller may have filled the entry while this one waited.
                    if (!_cacheProvider.IsCached(_mediaMetaDataCacheKey, CacheClassification.CMSMediaMetadata))
                    {
                        var uri = $"{_webServiceClient.BaseServiceUriString}cms/GetMediaItemsMetadata";

                        var mediaMetaData =
                            await _webServiceClient.GetAsync<IEnumerable<MediaItemMetadata>>(uri);

                        if (!_cacheProvider.IsCached(_mediaMetaDataCacheKey, CacheClassification.CMSMediaMetadata))
                        {
                            // A null result is passed to Set here too. GetMediaItemMetadata relies
                            // on IsCached to decide whether that counts as populated.
                            _cacheProvider.Set(_mediaMetaDataCacheKey, mediaMetaData, _cacheProvider.TwelveHours, CacheClassification.CMSMediaMetadata);
                        }
                        else
                        {
                            Log.Error(new Exception($"Timeout duration {_timeout}ms exceeded while fetching {uri}, Duplicate Key exception averted, increase timeout duration."), $"{nameof(CMSService)}.GetMediaItemsMetadata: Timeout duration {_timeout}ms to low not enough when fetching {uri}");
                        }
                    }
                }
                finally
                {
                    _cacheLock.Release();
                }

                return _cacheProvider.Get<IEnumerable<MediaItemMetadata>>(_mediaMetaDataCacheKey, CacheClassification.CMSMediaMetadata);
            }

            return null;
        }
    }
}
