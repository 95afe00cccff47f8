/*
 * Where an app action link leads: an external link, an internal page, or content.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.DashboardItems
{
    public enum AppActionLinkType
    {
        None,
        ExternalLink,
        InternalPage,
        Content
    }
}
