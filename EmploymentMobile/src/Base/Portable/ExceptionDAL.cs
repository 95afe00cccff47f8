/*
 * Adds no members; every operation comes from the mutex-guarded base cache.
 */
namespace Employment.Mobile.Base.Portable
{
    public class ExceptionDAL : BaseLocalCache
    {
    }
}
