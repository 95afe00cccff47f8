/*
 * A contract for anything whose cache can be cleared with one call.
 */
namespace Employment.Mobile.SystemPortable.Services.Interface
{
    public interface IClearable
    {
        void ClearCache();
    }
}
