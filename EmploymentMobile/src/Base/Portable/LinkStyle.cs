/*
 * Link layouts: Grid or List, with Grid as the default value.
 */
namespace Employment.Mobile.Base.Portable
{
    public enum LinkStyle
    {
        Grid,
        List
    }
}
