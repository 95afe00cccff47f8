/*
 * One notification row with the message and its date as strings.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface INotificationItemView
    {
        string Message { get; set; }
        string MessageDate { get; set; }
    }
}
