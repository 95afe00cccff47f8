/*
 * Stores string settings under keys in two layers: an in-memory cache under the AppSettingsService
 * classification with a one-day expiry, and a persistent key/value store reached through
 * KeyValueDAL. Reads check the cache first and, on a miss, load from the store and fill the cache;
 * writes update the cache and then the store, and deletes remove from both. The typed and object
 * overloads are built on the string Get and Set: byte arrays are stored as Base64, dates as
 * fixed-format text, other values through ToString and ChangeType, and objects as JSON. An empty
 * stored string reads back as missing.
 */
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Services.Interface;
using Serilog;
using Newtonsoft.Json;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Models.Cache;
using System.Text;

namespace Employment.Mobile.Base.Portable
{
    public class AppSettingsService : IAppSettingsService, IClearable
    {
        /// <summary>
        /// Filled on first use by ResolveKeyValueDAL; if resolution yields null, store calls are
        /// skipped through the null-conditional operators.
        /// </summary>
        private KeyValueDAL _keyValueDAL;
        /// <summary>
        /// Resolved from the service factory on every access rather than held in a field.
        /// </summary>
        private ICacheProvider _cacheProvider => ServiceFactory.Resolve<ICacheProvider>();
        public void ClearCache()
        {
            // Evicts only entries in the AppSettingsService classification; the persistent store
            // is untouched, so later reads reload from it.
            var cacheCleared = _cacheProvider.ClearCache(CacheClassification.AppSettingsService, CacheEvictionReason.Removed);
            Log.Verbose($"AppSettingsService.ClearCache: Clearing the cache of {cacheCleared} Key Value entries");
        }

        /// <summary>
        /// Resolves the DAL once and reuses it; a null result is retried on the next call.
        /// </summary>
        private KeyValueDAL ResolveKeyValueDAL()
        {
            if (_keyValueDAL == null)
            {
                _keyValueDAL = ServiceFactory.Resolve<KeyValueDAL>();
            }
            return _keyValueDAL;
        }

        public bool Exists(string key)
        {
            // A cache hit counts as existing even when the cached value is empty; on a miss the
            // store is consulted, but the cache is not filled.
            var exists = _cacheProvider.IsCached(key, CacheClassification.AppSettingsService);

            if (!exists)
            {
                var value = ResolveKeyValueDAL()?.Get<KeyValue>(key)?.Value;
                if (string.IsNullOrEmpty(value))
                {
                    exists = false;
                }
                else
                {
                    exists = true;
                }
            }

            return exists;
        }

        public string Get(string key)
        {
            var value = string.Empty;
            if (_cacheProvider.IsCached(key, CacheClassification.AppSettingsService))
            {
                value = _cacheProvider.Get<string>(key, CacheClassification.AppSettingsService);
            }
            else
            {
                var keyValue = ResolveKeyValueDAL()?.GetKey(key);

                if (keyValue != null)
                {
                    // Caches the stored value for one day and returns what the cache's Set
                    // returns; a key absent from the store leaves value as the empty string.
                    value = _cacheProvider.Set<string>(key, keyValue.Value, _cacheProvider.OneDay, CacheClassification.AppSettingsService);
                }
            }

            return value;
        }

        public void Set(string key, string value)
        {
            if (key == null)
            {
                // A null key is ignored silently, touching neither cache nor store.
                return;
            }
            // The cache is written before the store, so a following Get is served from the cache.
            _cacheProvider.Set<string>(key, value, _cacheProvider.OneDay, CacheClassification.AppSettingsService);

            ResolveKeyValueDAL()?.Save<KeyValue>(new KeyValue
            {
                Key = key,
                Value = value
            });
        }


        public void Delete(string key)
        {
            _cacheProvider.Remove(key, CacheClassification.AppSettingsService, CacheEvictionReason.Removed);
            ResolveKeyValueDAL()?.DeleteKey(key);
        }

        public T Get<T>(string key)
        {
            var stringValue = Get(key);
            if (string.IsNullOrEmpty(stringValue))
            {
                // Empty or missing values yield default(T), e.g. 0 for int or null for a reference
                // type.
                return default(T);
            }

            // Byte arrays are stored as Base64, matching Set<T>.
            if (typeof(T) == typeof(byte[]))
            {
                return (T)(object)System.Convert.FromBase64String(stringValue);
            }
            // Other types go through Convert.ChangeType, e.g. "42" with T of int gives 42; text
            // that does not parse throws.
            return (T)System.Convert.ChangeType(stringValue, typeof(T));
        }

        /// <summary>
        /// Same conversion as Get&lt;T&gt;, but returns fallback instead of default(T) when the
        /// value is empty or missing.
        /// </summary>
        public T Get<T>(string key, T fallback)
        {
            var stringValue = Get(key);
            if (string.IsNullOrEmpty(stringValue))
            {
                return fallback;
            }

            if (typeof(T) == typeof(byte[]))
            {
                return (T)(object)System.Convert.FromBase64String(stringValue);
            }
            return (T)System.Convert.ChangeType(stringValue, typeof(T));
        }

        public void Set<T>(string key, T value)
        {
            var type = typeof(T);
            string objString;
            if (type == typeof(byte[]))
            {
                // Base64, since arbitrary bytes do not survive a text encoding such as UTF-16.
                objString = System.Convert.ToBase64String(value as byte[]);
            }
            else if (type == typeof(System.DateTime))
            {
                var dateTime = (System.DateTime)(object)value;
                // The format has no fractional seconds and no offset, so those parts are not
                // stored.
                objString = dateTime.ToString("yyyy-MM-ddTHH:mm:ss");
            }
            else
            {
                // A null value becomes the empty string, which then reads back as missing.
                objString = (value?.ToString() ?? string.Empty);
            }

            Set(key, objString);
        }
        public T GetObject<T>(string key) where T : class
        {
            var stringValue = Get(key);
            if (string.IsNullOrEmpty(stringValue))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(stringValue);
        }

        public void SetObject<T>(string key, T value) where T : class
        {
            if (value == null)
            {
                // A null object removes the key from cache and store instead of storing JSON text.
                Delete(key);
                return;
            }
            var objString = JsonConvert.SerializeObject(value);
            Set(key, objString);
        }
    }
}
