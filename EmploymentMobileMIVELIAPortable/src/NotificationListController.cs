/*
 * Feeds a notification list view. LoadData fetches notifications from IJobSeekerService behind a
 * progress dialog and tells the view to refresh. If the fetch returns nothing and the simulation
 * flag is on, it puts generated messages in its place. The view then pulls the row count, the text
 * of each row and the selection handling through the ICustomListController members. The public
 * list is the one state shared by all these members.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class NotificationListController : ICustomListController<INotificationItemView>
    {
        readonly INotificationListView view;
        readonly IAuthenticatedBaseView authView;
        readonly IJobSeekerService service;
        public List<ReturnNotification> notificationsList;

        /// <summary>
        /// Reports zero rows before LoadData has run or when the service returned null.
        /// </summary>
        int ICustomListController<INotificationItemView>.ItemCount => notificationsList?.Count ?? 0;

        public NotificationListController(INotificationListView uiView)
        {
            this.view = uiView;
            this.authView = uiView as IAuthenticatedBaseView;
            service = IoC.ServiceFactory.Resolve<IJobSeekerService>();
        }

        public void InitialiseView()
        {
            view.SetLayoutDisplay();
        }

        /// <summary>
        /// Load notification messages data.
        /// </summary>
        /// <returns>The data.</returns>
        public async Task LoadData()
        {
            await IoC.ServiceFactory.Resolve<IMessageService>().ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading notifications ...", async () =>
            {
                notificationsList = await service.GetNotifications();
            });

            // The refresh comes before any simulated list is swapped in. The empty-list message
            // follows the fetched result, so it still reads "no notifications" when simulated
            // messages are shown.
            view.RefreshDataSource();

            var anyNotifications = notificationsList?.Any() ?? false;
            if (!anyNotifications && MIVELIANotification._SIMULATE_NOTIFICATION_)
            {
                notificationsList = MIVELIANotification.SimulateNotificationMessages();
            }
            view.ListMessage = anyNotifications ? string.Empty : "You do not have any notifications.";
        }

        /// <summary>
        /// Gets the notification data item based on the given itemIndex
        /// </summary>
        public ReturnNotification GetDataItemNotification(int itemIndex)
        {
            ReturnNotification dataItem = new ReturnNotification();
            // An index past the end yields a new empty ReturnNotification, not null, so the row is
            // filled from a blank object.
            if (notificationsList != null && notificationsList.Count > itemIndex)
            {
                dataItem = notificationsList[itemIndex];
            }

            return dataItem;
        }

        void ICustomListController<INotificationItemView>.DisplayItem(int itemIndex, INotificationItemView itemView)
        {
            ReturnNotification resp = GetDataItemNotification(itemIndex);
            // This is null only when the list itself holds a null entry.
            if (resp == null)
                return;

            itemView.Message = resp.Message;
            // The format gives a two-digit day, the full month name and a four-digit year.
            itemView.MessageDate = resp.MessageDate.ToString("dd MMMM yyyy");
        }

        /// <summary>
        /// Redirect to Job Alert page.
        /// </summary>
        /// <param name="index">Index.</param>
        void ICustomListController<INotificationItemView>.ItemSelected(int index)
        {
            // The index is a position in the same list that DisplayItem reads. The chosen
            // notification is passed whole to the job alert view.
            var data = notificationsList[index];
            view.NavigateToJobAlertListView(data);
        }
    }
}
