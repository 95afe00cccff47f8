/*
 * Lets list items, addressed by group and item index, be queried, expanded and scrolled into view.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface ICustomListExpandViewController<T>
    {
        bool IsItemViewExpanded(int groupIndex, int itemIndex);
        void ExpandItemView(int groupIndex, int itemIndex, T itemView);
        void ExpandItemViewCompleted(int groupIndex, int itemIndex, T itemView);
        void ScrollItemIntoView(int scrollDistance);
    }
}
