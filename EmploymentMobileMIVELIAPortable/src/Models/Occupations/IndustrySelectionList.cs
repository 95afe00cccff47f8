/*
 * Lists industries as occupation search results, with a flag saying whether the list supports
 * auto-complete.
 */
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Occupations
{
	public class IndustrySelectionList
	{
		public List<OccupationSearchResult> Industries { get; set; }

		public bool SupportsAutoComplete { get; set; }
	}
}
