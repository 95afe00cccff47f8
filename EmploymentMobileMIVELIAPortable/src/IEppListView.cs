/*
 * List screen with a message, layout and refresh calls, and awaitable navigation to an item by
 * index.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IEppListView
    {
        string ListMessage { set; }
        void SetLayoutDisplay();
        void RefreshList();
        Task NavigateToEppPdfDisplay(int itemIndex);
    }
}
