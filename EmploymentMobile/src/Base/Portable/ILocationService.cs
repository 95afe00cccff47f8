/*
 * Returns the current geographic position asynchronously, by default or without cache.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public interface ILocationService
    {
        Task<GeoPosition> GetCurrentLocation();
        Task<GeoPosition> GetCurrentLocationNoCache();
    }
}
