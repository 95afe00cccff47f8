/*
 * Provider items plus a separately assigned Count that nothing here ties to the length of the
 * list.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    using System.Collections.Generic;
    using Providers;

    public class ProviderList
    {
        public List<Providers.Provider> Providers { get; set; }

        public int Count { get; set; }
    }
}
