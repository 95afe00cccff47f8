/*
 * Defines two shapes of cached location search. The first keys results by field type and search
 * text and holds both string and address lists. The second keeps only Location results under the
 * search text. Each records CachedAt, and nothing here checks its age.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.Models.LocationSearch
{
	public class CachedSearchResult
	{
		public LocationSearchFieldType LocationSearchFieldType { get; set; }

		public string SearchKey { get; set; }

		public List<string> Results { get; set; }

		public List<Address> AddressResults { get; set; }

		public DateTime CachedAt { get; set; }
	}

	public class CachedSearchResultv2
	{
		public string SearchKey { get; set; }

		public List<Base.Portable.Models.Addresses.Location> Results { get; set; }

		public DateTime CachedAt { get; set; }
	}
}
