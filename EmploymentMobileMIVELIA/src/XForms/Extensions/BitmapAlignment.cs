/*
 * Lists three bitmap alignment values: Start, Center and End.
 */
namespace Employment.Mobile.MIVELIA.XForms.Extensions
{
    public enum BitmapAlignment
    {
        Start,
        Center,
        End
    }
}
