/*
 * Describes one dashboard message: its text, an optional link and the action type behind that
 * link, its message type, and whether and how it can be dismissed.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.DashboardItems
{
    public class JobseekerMessage
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkText { get; set; }
        public string ResourceId { get; set; }
        /// <summary>
        /// DismissalType is free text and is not checked against IsDismissable.
        /// </summary>
        public string DismissalType { get; set; }
        public bool IsDismissable { get; set; }
        public MessageType MessageType { get; set; }
        public string LinkContent { get; set; }
        public AppActionLinkType AppActionLinkType { get; set; }
        public bool SingleView { get; set; }
    }
}
