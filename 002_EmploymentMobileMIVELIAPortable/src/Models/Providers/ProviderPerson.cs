using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Providers
{
    /// <summary>
    /// Same shape as ProviderList in the Models namespace. A file that imports both namespaces must
    /// qualify the name.
    /// </summary>
    public class ProviderList
    {
        public List<Provider> Providers { get; set; }

        public int Count { get; set; }
    }

    public class Provider
    {
        public string SiteCode { get; set; }

        public string SiteName { get; set; }

        /// <summary>
        /// Null when the site has no coordinates, so check before placing it on a map.
        /// </summary>
        public decimal? Lat { get; set; }

        public decimal? Lng { get; set; }

        public string ContractCode { get; set; }

        public string ContractType { get; set; }
    }
}
