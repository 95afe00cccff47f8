/*
 * Contract for starting a view from a link item, resuming a continuation, and going back.
 */
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    public interface INavigationService
    {
        void StartView(LinkItem menuItem);
        void StartContinuation(Continuation continuation);
        void GoBack();
    }
}
