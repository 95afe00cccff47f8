namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Handle an ordinary custom list provided by a doman specific class.
    /// This allows domain logic to drive the item selection and enable domain specific logic tests
    /// </summary>
    /// <typeparam name="T">Custom list item type</typeparam>
    public interface ICustomListController<T>
    {
        /// <summary>
        /// Indexes passed to DisplayItem and ItemSelected are positions within ItemCount. Item
        /// views are supplied by the caller to be filled in.
        /// </summary>
        int ItemCount { get; }
        void DisplayItem(int itemIndex, T itemView);
        void ItemSelected(int itemIndex);
    }
}
