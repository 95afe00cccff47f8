/*
 * Contract exposing which menu type a flyout view shows.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface IFlyoutView
    {
        MenuType FlyoutMenuType { get; set; }
    }
}
