/*
 * Finds the first KeyValue row with a given Key, or deletes every row with it, through the base
 * cache.
 */
namespace Employment.Mobile.Base.Portable
{
    public class KeyValueDAL : BaseLocalCache
    {
        public KeyValue GetKey(string key)
        {
            return Get <KeyValue>(it => it.Key == key);
        }

        public int DeleteKey(string key)
        {
            return Delete <KeyValue>(it => it.Key == key);
        }
    }
}
