namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Handle grouped list where both item and group have different types
    /// </summary>
    /// <typeparam name="T">CustomListGroup type</typeparam>
    /// <typeparam name="U">CustomListItem type</typeparam>
    public interface ICustomListGroupController<T, U>
    {
        /// <summary>
        /// Item indexes are relative to their group, and GetItemCountInGroup gives each group's
        /// bound. DisplayGroup returns a bool, whereas DisplayItem returns nothing.
        /// </summary>
        int GroupCount { get; }
        bool DisplayGroup(int groupIndex, T groupView);
        void GroupSelected(int groupIndex);
        int GetItemCountInGroup(int groupIndex);
        void DisplayItem(int groupIndex, int itemIndex, U itemView);
        void ItemSelected(int groupIndex, int itemIndex);
    }
}
