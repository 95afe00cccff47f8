/*
 * Declares the drawer-change event delegate and the view contracts used by list adapters: every
 * item or group view exposes its indexes, an inflated Layout and SetLayoutDisplay, while the
 * grouped list views also carry a parent view and a shared ICustomListGroupController they can
 * consult.
 */
using Android.Graphics;
using Android.Views;

namespace Employment.Mobile.Base.AndroidUI
{
    public delegate void ActionBarDrawerChangedEventHandler(object s, ActionBarDrawerEventArgs e);
    public interface ICustomArrayAdapterItemView
    {
        int ItemIndex { get; set; }

        View Layout { get; set; }

        Color? BackgroundColor { get; set; }

        Color? TextColor { get; set; }

        void SetLayoutDisplay();
    }

    public interface ICustomListGroupView<T, U>
    {
        int GroupIndex { get; set; }

        bool IsSelectable { get; }

        View Parent { get; set; }

        View Layout { get; set; }

        Portable.ICustomListGroupController<T, U> ListController { get; set; }

        /// <summary>
        /// Receives the group index, so an implementation may return a different layout resource
        /// for each group.
        /// </summary>
        int GetResourceLayoutId(int groupIndex);

        void SetLayoutDisplay();
    }

    public interface ICustomListItemView<T, U>
    {
        int GroupIndex { get; set; }

        int ItemIndex { get; set; }

        bool IsSelectable { get; }

        View Parent { get; set; }

        View Layout { get; set; }

        Portable.ICustomListGroupController<T, U> ListController { get; set; }

        int GetResourceLayoutId(int groupIndex, int itemIndex);

        void SetLayoutDisplay();
    }

    public interface ILoadMoreAdapter
    {
        void Append(object obj);

        void NotifyDataSetChanged();
    }
}
