using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// One page of results; Count is the total across all pages.
    /// </summary>
    public class ListResult<T>
    {
        public List<T> Items { get; set; }

        /// <summary>
        /// The total number of items (rows) in the set of items (based on the search parameters), not just the number in the returned Items list
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Least expensive way to determine there’s another page of data.
        /// </summary>
        public bool HasMore { get; set; }

        public ListResult()
        {
            Items = new List<T>();
            HasMore = false;
        }
    
        /// <summary>
        /// Copies the items into a new list typed as object; the items themselves are not copied.
        /// </summary>
        public ListResult<object> ToObject()
        {
            var objectList = new ListResult<object> {HasMore = HasMore, Count = Count, Items = new List<object>()};
            foreach (T obj in Items)
                objectList.Items.Add(obj);
            return objectList;
        }
    }
}
