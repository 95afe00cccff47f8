/*
 * Offers up to ten employer names for a search of three or more characters, matched as a
 * case-insensitive substring of the paid-work employer list from the points service. The list is
 * held in a static field shared by all callers and is fetched lazily, and fetched again whenever
 * it is null or empty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.XForms.Helpers
{
	public static class WorkEmployerHelper
	{
		private static List<string> _workEmployers;
		private static IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();

		public static async Task<List<string>> GetWorkEmployers(string employerNameSearch)
		{
			var suggestions = new List<string>();
			await FetchWorkEmployers();
			if (_workEmployers?.Any() == true)
			{
				employerNameSearch = employerNameSearch?.Trim().ToLower() ?? string.Empty;
				if (!string.IsNullOrEmpty(employerNameSearch) && employerNameSearch.Length > 2)
				{
					foreach (var employer in _workEmployers)
					{
						if (employer.ToLowerInvariant().Contains(employerNameSearch))
						{
							suggestions.Add(employer);
							// Stops at the tenth match, so suggestions follow the list's own order
							// rather than any ranking.
							if (suggestions.Count >= 10)
								break;
						}
					}
				}
			}
			return suggestions;
		}

		private static async Task FetchWorkEmployers()
		{
			if (_workEmployers?.Any() != true)
				_workEmployers = await _pointsService.GetPaidWorkEmployers();
		}
	}
}
