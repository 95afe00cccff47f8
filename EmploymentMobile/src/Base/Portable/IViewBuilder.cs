/*
 * Contract for setting a view's loading state, wiring UI events and titling its top bar.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface IViewBuilder
    {
        bool Loading { set; }
        void SetUiEvents();
        void SetupTopBar(string title);
    }
}
