using System;
using System.Collections.Generic;
using System.Timers;
using System.Linq;
using System.Collections.Concurrent;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models.Cache;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable.Helpers;

namespace Employment.Mobile.Base.Portable.Services.Implementation {
	/// <summary>
	/// In-memory cache split into one dictionary per classification. Every entry counts its Size
	/// against SizeLimit, and a timer removes expired entries every CacheCheckDurationMs.
	/// </summary>
	public class CacheProvider : Services.Interface.ICacheProvider {

		#region TimeSpans

		public TimeSpan OneDay { get; private set; }
		public TimeSpan TwelveHours { get; private set; }
		public TimeSpan TenMinutes { get; private set; }
		public TimeSpan ThirtyMinutes { get; private set; }
		public TimeSpan ThirtySeconds { get; private set; }
		public TimeSpan OneSecond { get; private set; }

		#endregion


		#region Cache Utilities

		/// <summary>
		/// Gets or sets the maximum compacted size.
		/// </summary>
		/// <value>The size limit, defaults to 5000.</value>
		public long SizeLimit { get; set; } = 5000;

		/// <summary>
		/// Gets or sets the percentage clean up when cache reaches maximum size 
		/// </summary>
		/// <value>The compaction percentage.</value>
		public double CompactionPercentage { get; set; } = .05;

		/// <summary>
		/// Gets or sets the cache timer duration in milliseconds.
		/// </summary>
		/// <value>The cache timer duration.</value>
		public double CacheCheckDurationMs { get; set; } = 10000;

		#endregion

		#region Cache Properties

		ConcurrentDictionary<CacheClassification, ConcurrentDictionary<string, CacheObject>> _cache = new ConcurrentDictionary<CacheClassification, ConcurrentDictionary<string, CacheObject>>();
		long _currentSize;
		TimeSpan _defaultCacheExpiryDuration;
		readonly System.Timers.Timer _cacheTimer;

		#endregion

		#region Constructor

		/// <summary>
		/// Initilises the cache
		/// </summary>
		public CacheProvider ()
		{
			OneDay = TimeSpan.FromDays (1);
			TenMinutes = TimeSpan.FromMinutes (10);
			ThirtyMinutes = TimeSpan.FromMinutes (30);
			TwelveHours = TimeSpan.FromHours (12);
			ThirtySeconds = TimeSpan.FromSeconds (30);
			OneSecond = TimeSpan.FromSeconds (1);

			_defaultCacheExpiryDuration = TenMinutes;

			// The interval is read once here, so changing CacheCheckDurationMs later has no effect
			// on the running timer.
			_cacheTimer = new System.Timers.Timer (CacheCheckDurationMs);
			_cacheTimer.Elapsed += _cacheTimer_Elapsed;
			_cacheTimer.Start ();
			Serilog.Log.Verbose (string.Format ("CacheProvider.CacheProvider: Cache Initilised, SizeLimit:{0}, CompactionPercentage:{1}, CacheCheckDurationMs:{2}, _defaultCacheExpiryDuration:{3}", SizeLimit, CompactionPercentage, CacheCheckDurationMs, _defaultCacheExpiryDuration));
		}

		#endregion

		#region Query

		/// <summary>
		/// Determines whether an item exists in the cache
		/// </summary>
		/// <returns><c>true</c>, if item was found in the cache, <c>false</c> otherwise.</returns>
		/// <param name="key">Unique identifier</param>
		/// <param name="cacheClassification">Classification.</param>
		public bool IsCached (string key, CacheClassification cacheClassification = CacheClassification.Generic)
		{
			var keyInCache = false;

			if (!ValidateKey (key))
				return keyInCache;

			//check all classifications
			if (cacheClassification == CacheClassification.Generic) {
				foreach (var cc in _cache) {
					if (cc.Value.ContainsKey (key)) {
						// Generic looks through every classification and stops at the first one
						// that holds the key, even if that entry has expired and another
						// classification holds a live copy.
						keyInCache = !cc.Value [key].IsExpired (DateTime.Now);
						break;
					}
				}
			} else {
				keyInCache = _cache.ContainsKey (cacheClassification) && _cache [cacheClassification].ContainsKey (key) &&
					!_cache [cacheClassification] [key].IsExpired (DateTime.Now);
			}
			Serilog.Log.Verbose (string.Format ("CacheProvider.IsCached: Item was {0} with key {1} from classification {2}",
				keyInCache ? "cached" : "not cached", key, cacheClassification));

			return keyInCache;
		}

		#endregion

		#region Get / Set

		/// <summary>
		/// Returns a cached object 
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="key">Unique identifier</param>
		/// <param name="cacheClassification">Classification.</param>
		/// <typeparam name="T">type of item to retrieve</typeparam>
		public T Get<T> (string key, CacheClassification cacheClassification = CacheClassification.Generic)
		{

			if (!ValidateKey (key))
				return default (T);

			ConcurrentDictionary<string, CacheObject> cache;

			// Get looks up the dictionary of the classification it was given, or with Generic the
			// first classification that holds the key, as IsCached does.
			if (IsCached (key, cacheClassification) &&
				(cache = FindPartialCache (key, cacheClassification)) != null) {

				CacheObject cacheObject;
				//Set LastAccessed
				cache.TryGetValue (key, out cacheObject);
				if (null != cacheObject) {
					// Reading an entry refreshes LastAccessed, and compaction uses it to pick the
					// least recently used entries first.
					cacheObject.LastAccessed = DateTime.Now;
					Serilog.Log.Verbose (string.Format ("CacheProvider.Get: Getting item with key {0} from classification {1} succeeded", key, cacheClassification));
					// A direct cast, so asking for a type other than the one stored throws
					// InvalidCastException.
					return (T)cacheObject.CachedObject;
				}
			}

			Serilog.Log.Verbose (string.Format ("CacheProvider.Get: Getting item with key {0} from classification {1} failed", key, cacheClassification));
			return default (T);
		}

		/// <summary>
		/// Adds an item to the cache
		/// </summary>
		/// <returns>The to cache.</returns>
		/// <param name="key">Unique identifier</param>
		/// <param name="value">Value.</param>
		/// <param name="absoluteExpiry">when the listing will automatically expire</param>
		/// <param name="cacheClassification">Classification.</param>
		/// <param name="size">cached object size in bytes</param>
		/// <param name="expiredEvent">Listen for cache item expiry</param>
		/// <param name="cachePriority">Determines the importance of item to cache.</param>
		/// <param name="firstAttempt">If set to <c>false</c> first attempt.</param>
		/// <typeparam name="T">type of item to cache</typeparam>
		public T Set<T> (string key, T value, TimeSpan? absoluteExpiry = default (TimeSpan?), CacheClassification cacheClassification = CacheClassification.Generic,
			long size = 1, EventHandler<ExpiredCacheItemEventArgs> expiredEvent = null, CacheItemPriority cachePriority = CacheItemPriority.Normal,
			bool firstAttempt = true)
		{
			if (!ValidateKey (key))
				return value;

			// An empty or null expiry falls back to the ten minute default.
			if (absoluteExpiry.IsNullOrEmpty ())
				absoluteExpiry = _defaultCacheExpiryDuration;

			if (!_cache.ContainsKey (cacheClassification))
				_cache.TryAdd (cacheClassification, new ConcurrentDictionary<string, CacheObject> ());

			//remove existing item
			if (_cache [cacheClassification].ContainsKey (key))
				Remove (key, cacheClassification, CacheEvictionReason.Replaced);

			var newCacheEntry = new CacheObject (value, absoluteExpiry.Value, cachePriority, size, expiredEvent);
			// check if we are over the limit
			if (UpdateCacheSizeExceedsCapacity (newCacheEntry)) {
				Serilog.Log.Verbose (string.Format ("CacheProvider.Set: Setting {0} for classification {1} exceeds cache capacity", key, cacheClassification));
				// report we didn't add this one to the cache and ask the caller to try negotiate it
				if (!firstAttempt) {
					if (null != expiredEvent)
						newCacheEntry.RaiseExpiredEvent (CacheEvictionReason.Capacity);
					return value;
				}

				//compact the cache
				var reduceSizeTarget = SizeLimit * (1 - CompactionPercentage);
				if (_currentSize > reduceSizeTarget)
					Compact (_currentSize - (long)reduceSizeTarget);

				// Retries once with firstAttempt false. If _currentSize was already at or below
				// the target, nothing was compacted and this retry fails.
				return Set (key, value, absoluteExpiry, cacheClassification, size, expiredEvent, cachePriority, false);

			}
			//Update cache size
			_currentSize += newCacheEntry.Size;
			_cache [cacheClassification] [key] = newCacheEntry;
			Serilog.Log.Verbose (string.Format ("CacheProvider.Set: Setting {0} for classification {1}", key, cacheClassification));

			return value;
		}

		#endregion

		#region Remove / Clear

		/// <summary>
		/// Removes an item from the cache and calls event associated with item
		/// </summary>
		/// <returns><c>true</c>, if item was removed, <c>false</c> otherwise.</returns>
		/// <param name="key">unique identifier</param>
		/// <param name="cacheClassification">Classification.</param>
		/// <param name="cacheEvictionReason">reason why item was evicted (only cache items should pass a value)</param>
		public bool Remove (string key, CacheClassification cacheClassification = CacheClassification.Generic,
			CacheEvictionReason cacheEvictionReason = CacheEvictionReason.Removed)
		{
			var result = false;

			if (!ValidateKey (key))
				return result;

			if (cacheClassification == CacheClassification.Generic) {
				foreach (var cc in _cache) {
					// Every classification is tried, and result keeps only the outcome from the
					// last classification visited. A removal in an earlier classification is
					// therefore not reflected in the return value.
					result = TryRemoveKey (cc.Value, key, cacheEvictionReason, cacheClassification);
				}
			} else
				result = _cache.ContainsKey (cacheClassification) && TryRemoveKey (_cache [cacheClassification], key, cacheEvictionReason, cacheClassification);

			return result;
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		/// <returns>Number of items cleared</returns>
		/// <param name="cacheClassification">Classification.</param>
		/// <param name="cacheEvictionReason">reason why item was evicted (only cache items should pass a value)</param>
		public int ClearCache (CacheClassification cacheClassification = CacheClassification.Generic, CacheEvictionReason cacheEvictionReason = CacheEvictionReason.Removed)
		{
			var countCleared = 0;
			if (cacheClassification == CacheClassification.Generic) {

				// The count is taken before removal, so entries added while clearing are not
				// included in it.
				countCleared = Count (cacheClassification);

				foreach (var classification in _cache) {
					//remove all items in cache, trigger any events
					foreach (var key in classification.Value.Keys) {
						// Removing each key fires its listener with the given reason. The
						// dictionary is then replaced, dropping anything added meanwhile without
						// notification.
						Remove (key, cacheClassification, cacheEvictionReason);
					}
				}

				Serilog.Log.Verbose (string.Format ("CacheProvider.ClearCache: Clearing entire cache, cleared {0} items from cache", countCleared));
				_cache = new ConcurrentDictionary<CacheClassification, ConcurrentDictionary<string, CacheObject>> ();
			} else if (_cache.ContainsKey (cacheClassification)) {

				foreach (var key in _cache [cacheClassification].Keys) {
					Remove (key, cacheClassification, cacheEvictionReason);
					countCleared++;
				}

				Serilog.Log.Verbose (string.Format ("CacheProvider.ClearCache: Clearing classification {0} from cache, cleared {1} items from cache", cacheClassification, countCleared));
				_cache [cacheClassification] = new ConcurrentDictionary<string, CacheObject> ();
			}

			return countCleared;
		}
		#endregion

		#region Utility

		/// <summary>
		/// Returns the number of items in the cache of specified classification
		/// </summary>
		/// <returns>count</returns>
		/// <param name="cacheClassification">Classification.</param>
		public int Count (CacheClassification cacheClassification = CacheClassification.Generic)
		{
			Serilog.Log.Verbose (string.Format ("CacheProvider.Count: Counting cached items in classification {0}", cacheClassification));

			if (cacheClassification == CacheClassification.Generic)
				return (_cache.Sum (a => a.Value.Count));

			return !_cache.ContainsKey (cacheClassification) ? 0 : _cache [cacheClassification].Count;
		}

		/// <summary>
		/// Replaces the key.
		/// </summary>
		/// <returns><c>true</c>, if item was re-keyed, <c>false</c> otherwise.</returns>
		/// <param name="keyOriginal">Key original.</param>
		/// <param name="newKey">New key.</param>
		/// <param name="cacheClassification">Classification.</param>
		public bool SwapItems (string keyOriginal, string newKey, CacheClassification cacheClassification = CacheClassification.Generic)
		{
			var keyPresent = false;

			if (ValidateKey (keyOriginal) && ValidateKey (newKey) &&
				IsCached (keyOriginal, cacheClassification)) {
				// With Generic, the first classification holding the key is used, as IsCached does.
				var partialCache = FindPartialCache (keyOriginal, cacheClassification);
				partialCache [newKey] = partialCache [keyOriginal];
				partialCache.TryRemove (keyOriginal, out CacheObject removedCacheObject);
				keyPresent = true;
				Serilog.Log.Verbose (string.Format ("CacheProvider.SwapItems: Swapped {0} to {1} in classification {2}", keyOriginal, newKey, cacheClassification));
			}
			return keyPresent;
		}

		/// <summary>
		/// Stop cleaning the cache
		/// </summary>
		public void Pause ()
		{
			Serilog.Log.Verbose (string.Format ("CacheProvider.Pause"));
			_cacheTimer.Stop ();
		}

		/// <summary>
		/// Start cleaning the cache
		/// </summary>
		public void Resume ()
		{
			Serilog.Log.Verbose (string.Format ("CacheProvider.Resume"));
			_cacheTimer.Start ();
		}
		#endregion

		#region private

		bool ValidateKey (string key)
		{
			var result = !string.IsNullOrEmpty (key);
			if (!result)
				Serilog.Log.Verbose ("CacheProvider.ValidateKey: Key Validation Error, key is null or empty ************* ");

			return result;
		}

		ConcurrentDictionary<string, CacheObject> FindPartialCache (string key, CacheClassification cacheClassification)
		{
			if (cacheClassification != CacheClassification.Generic) {
				_cache.TryGetValue (cacheClassification, out ConcurrentDictionary<string, CacheObject> partial);
				return partial;
			}
			foreach (var cc in _cache) {
				if (cc.Value.ContainsKey (key))
					return cc.Value;
			}
			return null;
		}

		/// <summary>
		/// Returns true only when this dictionary held the key. The size is taken off and the
		/// listener is raised before the entry is actually removed.
		/// </summary>
		bool TryRemoveKey (ConcurrentDictionary<string, CacheObject> partialCache, string key, CacheEvictionReason cacheEvictionReason, CacheClassification cacheClassification)
		{
			if (partialCache != null && partialCache.Any () && partialCache.ContainsKey (key)) {
				var found = partialCache.TryGetValue (key, out CacheObject cacheObject);
				Serilog.Log.Verbose (string.Format ("CacheProvider.Remove: Removing for {0} for classification {1}, cacheObject was {2}found", key, cacheClassification,
					found ? "" : "not "));
				//Execute Event and reason
				if (found && null != cacheObject)
					InformListeners (cacheObject, cacheEvictionReason);

				return partialCache.TryRemove (key, out CacheObject dummyCacheObject);
			}
			return false;
		}

		void InformListeners (CacheObject cacheObject, CacheEvictionReason cacheEvictionReason)
		{
			// The size must be subtracted exactly once per removal, or the capacity checks drift.
			_currentSize -= cacheObject.Size;
			cacheObject.RaiseExpiredEvent (cacheEvictionReason);
		}

		bool UpdateCacheSizeExceedsCapacity (CacheObject cacheObject)
		{
			return (_currentSize + cacheObject.Size) >= SizeLimit;
		}

		#endregion

		#region Cache Compactor

		/// <summary>
		/// Frees at least removalSizeTarget units of size. Expired entries are counted first, then
		/// the least recently accessed entries, taking Low, then Normal, then High priority.
		/// NeverRemove entries are only taken when they have expired.
		/// </summary>
		void Compact (long removalSizeTarget)
		{
			Serilog.Log.Verbose (string.Format ("CacheProvider.Compact: Compacting cache, removing {0} items", removalSizeTarget));
			// Stopping the timer keeps the expiry sweep from removing entries concurrently while
			// the removal list is built.
			Pause ();

			var entriesToRemove = new List<CacheObjectMapping>();
			var lowPriorityEntries = new List<CacheObjectMapping>();
			var normalPriorityEntries = new List<CacheObjectMapping>();
			var highPriorityEntries = new List<CacheObjectMapping>();

			var removedSize = 0L;
			var now = DateTime.Now;

			foreach (var classification in _cache) {
				var cacheClassification = classification.Key;

				foreach (var item in classification.Value) {
					var key = item.Key;
					var cacheObject = item.Value;
					if (cacheObject.IsExpired(now))
					{
						// Expired entries always go, whatever their priority, and they count
						// toward the target.
						entriesToRemove.Add(new CacheObjectMapping{ Classification = cacheClassification, Key = key, CacheObject = cacheObject });
						removedSize += cacheObject.Size;
						continue;
					}

					switch (cacheObject.Priority)
					{
						case CacheItemPriority.NeverRemove:
							//do nothing, don't want to remove
							break;
						case CacheItemPriority.Low:
							lowPriorityEntries.Add(new CacheObjectMapping { Classification = cacheClassification, Key = key, CacheObject = cacheObject });
							break;
						case CacheItemPriority.Normal:
							normalPriorityEntries.Add(new CacheObjectMapping { Classification = cacheClassification, Key = key, CacheObject = cacheObject });
							break;
						case CacheItemPriority.High:
							highPriorityEntries.Add(new CacheObjectMapping { Classification = cacheClassification, Key = key, CacheObject = cacheObject });
							break;
						default:
							// Adding a new priority value requires a case here, or compaction
							// throws.
							throw new NotSupportedException("Not implemented: " + cacheObject.Priority);
					}
				}
			}

			ExpirePriorityBucket(ref removedSize, removalSizeTarget, entriesToRemove, lowPriorityEntries);
			var lowPriorityRemovedSize = removedSize;

			Serilog.Log.Verbose (string.Format ("CacheProvider.ExpirePriorityBucket: Added {0} low priority items that can be removed", lowPriorityRemovedSize));

			ExpirePriorityBucket(ref removedSize, removalSizeTarget, entriesToRemove, normalPriorityEntries);

			// The clamp keeps these log values from going negative.
			var normalPriorityRemovedSize = Utilities.Clamp((float)(removedSize - lowPriorityRemovedSize), 0f, float.MaxValue);
			Serilog.Log.Verbose (string.Format ("CacheProvider.ExpirePriorityBucket: Added {0} mormal priority items that can be removed", normalPriorityRemovedSize));
			
			ExpirePriorityBucket(ref removedSize, removalSizeTarget, entriesToRemove, highPriorityEntries);
			var highPriorityRemovedSize = Utilities.Clamp(removedSize - (lowPriorityRemovedSize + normalPriorityRemovedSize), 0f, float.MaxValue);
			Serilog.Log.Verbose(string.Format("CacheProvider.ExpirePriorityBucket: Added {0} high priority items that can be removed", highPriorityRemovedSize));

			foreach (var entriesToRemoveElement in entriesToRemove)
			{
				Remove (entriesToRemoveElement.Key, entriesToRemoveElement.Classification, CacheEvictionReason.Capacity);
			}
			Resume ();
		}

		/// <summary>
		/// Adds entries from one bucket, oldest LastAccessed first, until removedSize reaches the
		/// target. It does nothing if an earlier bucket already met the target, so each bucket runs
		/// only when the buckets before it fall short.
		/// </summary>
		void ExpirePriorityBucket (ref long removedSize, long removalSizeTarget, List<CacheObjectMapping> entriesToRemove, List<CacheObjectMapping> priorityEntries)
		{
			if (removalSizeTarget <= removedSize)
				return;

			foreach (var cacheItem in priorityEntries.OrderBy (entry => entry.CacheObject.LastAccessed)) {
				entriesToRemove.Add (cacheItem);
				removedSize += cacheItem.CacheObject.Size;
				if (removalSizeTarget <= removedSize)
					return;
			}
		}

		void _cacheTimer_Elapsed (object sender, ElapsedEventArgs e)
		{
			var now = DateTime.Now;
			foreach (var classification in _cache.Keys) {
				foreach (var key in _cache [classification].Keys) {
					var item = _cache [classification] [key];
					// NeverRemove entries survive the timer even after they expire, but Compact
					// still removes them once expired.
					if ((item.Priority != CacheItemPriority.NeverRemove) && item.IsExpired (now))  {
						Serilog.Log.Verbose (string.Format ("CacheProvider._cacheTimer_Elapsed: Expiring:{0} from classification:{1}, was cached at:{2}", key, classification, item.CachedAt));
						Remove (key, classification, CacheEvictionReason.DurationExpired);
					}
				}
			}
		}



		#endregion

		#region Clean Up

		~CacheProvider ()
		{
			Serilog.Log.Verbose (string.Format ("CacheProvider.~CacheProvider: Disposing of CacheProvider"));
			_cacheTimer.Stop ();
			_cacheTimer.Dispose ();
			_cache.Clear ();
		}

		#endregion

		internal class CacheObjectMapping {
			public CacheClassification Classification { get; set; }
			public string Key { get; set; }
			public CacheObject CacheObject { get; set; }
		}
	}
}
