/*
 * Notification list with a message, layout and refresh calls, opening a job alert list for a
 * chosen ReturnNotification.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface INotificationListView
    {
        string ListMessage { get; set; }
        void SetLayoutDisplay();
        void NavigateToJobAlertListView(ReturnNotification selectedRow);
        void RefreshDataSource();
    }
}
