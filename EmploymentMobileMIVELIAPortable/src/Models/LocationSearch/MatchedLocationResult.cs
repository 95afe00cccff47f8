/*
 * Holds the AdwCode matches found for one location search field type.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.Models.LocationSearch
{
	public class MatchedLocationResult
	{
		public LocationSearchFieldType LocationSearchFieldType { get; set; }

		public List<AdwCode> Results { get; set; }
	}
}
