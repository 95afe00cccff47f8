/*
 * Declares a cache access class with no members beyond those of BaseLocalCache.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class FrequentButtonsDAL : BaseLocalCache
    {
    }
}
