using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Provider;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Provider search criteria. The lookup service is resolved from ServiceFactory on every
    /// access, so it must be registered before GetDescription runs.
    /// </summary>
    public class ProviderSearchCriteria : ILocation
    {
        private IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();

        /// <summary>
        /// Gets or sets the ProviderType.
        /// </summary>
        public string ProviderType { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Postcode.
        /// </summary>
        public string Postcode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the LocationCode.
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// Gets or sets the Longitude.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the Latitude.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the Radius.
        /// </summary>
        public float Radius { get; set; }

        /// <summary>
        /// Gets or sets the number of items in each page.
        /// </summary>
        public int PageSize { get; set; } = 25;
     
        /// <summary>
        /// Gets or sets the Page Number.
        /// </summary>
        public int Page { get; set; } = 1;

        /// <summary>
        /// Gets or sets the sort by code.
        /// </summary>
        public ProviderSearchOrder SortBy { get; set; } = ProviderSearchOrder.NameAscending;
        
        /// <summary>
        /// Always yields three parts: provider type, location and radius. For example, empty type
        /// and postcode with radius 10 give "ALL Providers | My current location | 10 KM".
        /// </summary>
        public async Task<string> GetDescription()
        {
            List<string> descriptions = new List<string>();

            // An empty provider type means all providers. Otherwise it is looked up in the "SFC"
            // table.
            descriptions.Add((string.IsNullOrEmpty(this.ProviderType) ? "ALL Providers" : await this._adwService.GetAdwDescription("SFC", this.ProviderType, true)));

            // An empty postcode is read as a search from the device location, using Latitude and
            // Longitude.
            descriptions.Add(string.IsNullOrEmpty(this.Postcode) ? "My current location" : this.Postcode);

            // The float is formatted with the current culture, so 2.5 may show as "2,5 KM" in some
            // locales.
            descriptions.Add($"{this.Radius} KM");

            return string.Join(" | ", descriptions);
        }

        /// <summary>
        /// Hashes type, postcode and radius only. Page, PageSize, SortBy and the coordinates are
        /// ignored.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;

            hash = hash * 23 + (ProviderType != null ? ProviderType.GetHashCode() : 0);
            hash = hash * 23 + (Postcode != null ? Postcode.GetHashCode() : 0);
            // The explicit zero check keeps the hash at 0 for a zero radius, matching the null
            // handling of the other fields.
            hash = hash * 23 + (Radius != 0 ? Radius.GetHashCode() : 0);

            return hash;
        }
   }
}
