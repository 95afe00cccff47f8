/*
 * One list row set through write-only properties: an image plus type, status and date text.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IEppItemView
    {
        EppItemImage Image { set; }
        string Type { set; }
        string Status { set; }
        string DateCreated { set; }
    }
}
