/*
 * Returns the stored LinkItem rows of one MenuType, or null when the guarded query fails or times
 * out.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable
{
    public class MenuDAL : BaseLocalCache
    {
        public IEnumerable <LinkItem> GetViews(MenuType menuType)
        {
            return GetAll <LinkItem>(it => it.MenuType == menuType);
        }
    }
}
