/*
 * Replaces the whole cached Epp table: all stored rows are deleted, then the given list is saved.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class EppDAL : BaseLocalCache
    {
        public void BulkSave(IEnumerable<Epp> itemList)
        {
            DeleteAll<Epp>();
            SaveAll(itemList);
        }
    }
}
