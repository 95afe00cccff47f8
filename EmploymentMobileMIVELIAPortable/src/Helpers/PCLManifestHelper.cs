/*
 * Lists the embedded resource names of the assembly that holds ActivityService, optionally
 * filtered by substring. The full list is cached for a day under the Http classification.
 * OutputManifestResources writes each name to the debug log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Serilog;

using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public static class PCLManifestHelper
    {
        private static ICacheProvider _cacheProvider
        {
            get
            {
                return ServiceFactory.Resolve<ICacheProvider>();
            }
        }

        public static List<string> GetResourceList(string containingKey = "")
        {
            var result = _cacheProvider.Get<List<string>>("ManifestResources", CacheClassification.Http);

            // An empty cached list is treated as missing and reloaded.
            if (result == null || !result.Any())
            {
                result = new List<string>(typeof(ActivityService).GetTypeInfo().Assembly.GetManifestResourceNames());

                _cacheProvider.Set("ManifestResources", result, _cacheProvider.OneDay, CacheClassification.Http);
            }

            // Returns a new list whether or not it filters, so callers cannot alter the cached
            // one. The filter is a case-sensitive substring match.
            var resultList = new List<string>(result);
            if (!string.IsNullOrEmpty(containingKey))
                resultList = result.Where(a => a.Contains(containingKey)).ToList();

            return resultList;
        }

        public static void OutputManifestResources()
        {
            Log.Debug("PCLManifestHelper.OutputManifestResources - Available resources;");

            var resources = GetResourceList();

            foreach (var resource in resources)
            {
                Log.Debug(resource ?? string.Empty);
            }
        }
    }
}
