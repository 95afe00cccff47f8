/*
 * List row kinds. They start at 1, so default(ListItemType) is no member.
 */
namespace Employment.Mobile.Base.Portable
{
    public enum ListItemType
        {
            Header = 1,
            Item = 2,
        }
}
